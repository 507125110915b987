using SelfServiceMonitor.Features.AddItemsToCart;
using SelfServiceMonitor.Features.Common.LoyaltyCard;
using SelfServiceMonitor.Features.Common.LoyaltyMembershipNumber;
using SelfServiceMonitor.Features.Common.SignatureReceipt;
using SelfServiceMonitor.Features.Common.SsApp;
using SelfServiceMonitor.Infrastructure.AppState.Notifications;
using SelfServiceMonitor.Infrastructure.AppState.RequestManagementState;
using SelfServiceMonitor.Features.Screen1;
using SelfServiceMonitor.Features.Screen2;
using SelfServiceMonitor.Features.Screen3;
using SelfServiceMonitor.Features.Screen4;
using SelfServiceMonitor.Infrastructure.AppState.StateModels;
using SelfServiceMonitor.Infrastructure.ValidationProvider;
using SelfServiceMonitor.Models.Authentication;
using SelfServiceMonitor.Services.ClientGeneratedBffDtos;
using SelfServiceMonitorBackend.Contracts.AuthorizationApi;
using SelfServiceMonitorBackend.Contracts.StoreApi;

namespace SelfServiceMonitor.Infrastructure.AppState
{
    /// <summary>
    /// Shared app state; each part is an observable state model that raises change events.
    /// </summary>
    public interface IAppState
    {
        IBaseStateModel<UserDetails> UserDetails { get; }
        IBaseStateModel<UserAccess> UserAccess { get; }
        IBaseStateModel<StoreInfo> CurrentStore { get; }
        IBaseStateModel<DeviceState> DeviceState { get; }
        /// <summary>
        /// Synchronized so notifications can be added from background handlers while the UI reads
        /// them.
        /// </summary>
        SynchronizedObservableCollection<INotification> Notifications { get; }

        /// <summary>
        /// Clears all state, for example when a user signs out.
        /// </summary>
        void Reset();
    }
}
