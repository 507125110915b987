namespace SelfServiceMonitor.Services.PosApiService
{
    /// <summary>
    /// The app's side of the backend's POS API; nothing in this version calls it.
    /// </summary>
    public interface IPosApiService
    {
    }
}
