/*
 * Holds the app-wide state as one state model per concern, plus a shared notification collection.
 * Reset builds a fresh set of models; the constructor calls it once, so every model exists before
 * first use.
 */
using SelfServiceMonitor.Infrastructure.AppState.Notifications;
using SelfServiceMonitor.Infrastructure.AppState.StateModels;
using SelfServiceMonitor.Infrastructure.ApplicationProperties;
using SelfServiceMonitor.Models;
using SelfServiceMonitor.Models.Authentication;
using SelfServiceMonitorBackend.Contracts.AuthorizationApi;
using SelfServiceMonitorBackend.Contracts.StoreApi;

namespace SelfServiceMonitor.Infrastructure.AppState
{
    public class AppState : IAppState
    {
        private readonly IApplicationProperties _applicationProperties;
        public SynchronizedObservableCollection<INotification> Notifications { get; } = new SynchronizedObservableCollection<INotification>();

        public AppState(IApplicationProperties applicationProperties)
        {
            _applicationProperties = applicationProperties;
            // The properties field must be set first because Reset passes it to DeviceStateModel.
            Reset();
        }

        public IBaseStateModel<UserDetails> UserDetails { get; private set; }
        public IBaseStateModel<UserAccess> UserAccess { get; private set; }
        public IBaseStateModel<StoreInfo> CurrentStore { get; private set; }
        public IBaseStateModel<DeviceState> DeviceState { get; private set; }
        public IBaseStateModel<SelfServiceMonitorBackend.Contracts.ConfigurationApi.Configuration> Configuration { get; private set; }
        public IBaseStateModel<bool> IsOffline { get; private set; }
        public IBaseStateModel<CurrentOpenPageModel> OpenPageModel { get; private set; }
        public IBaseStateModel<PushNotificationInfo> PushNotificationInfo { get; private set; }

        /// <summary>
        /// Replaces the model objects rather than clearing them, so anything still subscribed to an
        /// old model hears nothing from the new one and must fetch it again. UserDetails,
        /// UserAccess and IsOffline start from a new default value (false for IsOffline).
        /// CurrentStore, Configuration, OpenPageModel and PushNotificationInfo start as null, and
        /// Notifications is left as it is.
        /// </summary>
        public void Reset()
        {
            UserDetails = new BaseStateModel<UserDetails>();
            UserAccess = new BaseStateModel<UserAccess>();
            CurrentStore = new BaseStateModel<StoreInfo>(null);
            DeviceState = new DeviceStateModel(_applicationProperties);
            Configuration = new BaseStateModel<SelfServiceMonitorBackend.Contracts.ConfigurationApi.Configuration>(null);
            IsOffline = new BaseStateModel<bool>();
            OpenPageModel = new BaseStateModel<CurrentOpenPageModel>(null);
            PushNotificationInfo = new BaseStateModel<PushNotificationInfo>(null);
        }
    }
}
