namespace SelfServiceMonitorBackend.Client.PosApi;

/// <summary>
/// The backend's POS API; nothing in this version calls it.
/// </summary>
public interface IPosApiClient
{
}
