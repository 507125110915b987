namespace SelfServiceMonitorBackend.Client.PosApi;

/// <summary>
/// Item sale calls on a cart of type <typeparamref name="T"/>; nothing in this version calls them.
/// </summary>
public interface IItemSaleApi<T>
{
}
