/*
 * Central application state. Each slice is a state model that can be read, set and observed: user
 * details, access, current store, device state, configuration, offline flag, open page and push
 * notification info. Pending notifications are kept in a synchronized observable collection next
 * to them. Reset acts on the whole state at once.
 */
using SelfServiceMonitor.Infrastructure.AppState.Notifications;
using SelfServiceMonitor.Infrastructure.AppState.StateModels;
using SelfServiceMonitor.Models;
using SelfServiceMonitor.Models.Authentication;
using SelfServiceMonitorBackend.Contracts.AuthorizationApi;
using SelfServiceMonitorBackend.Contracts.StoreApi;

namespace SelfServiceMonitor.Infrastructure.AppState
{
    public interface IAppState
    {
        IBaseStateModel<UserDetails> UserDetails { get; }
        IBaseStateModel<UserAccess> UserAccess { get; }
        IBaseStateModel<StoreInfo> CurrentStore { get; }
        IBaseStateModel<DeviceState> DeviceState { get; }
        IBaseStateModel<SelfServiceMonitorBackend.Contracts.ConfigurationApi.Configuration> Configuration { get; }
        IBaseStateModel<bool> IsOffline { get; }
        IBaseStateModel<CurrentOpenPageModel> OpenPageModel { get; }
        IBaseStateModel<PushNotificationInfo> PushNotificationInfo { get; }
        SynchronizedObservableCollection<INotification> Notifications { get; }

        void Reset();
    }
}
