/*
 * Checks login state, logs in (optionally with cashier number and PIN) or out, fetches the store
 * QR code and tries to cancel an attempt.
 */
using System.Threading;
using System.Threading.Tasks;
using SelfServiceMonitor.Models.Authentication;

namespace SelfServiceMonitor.Services.AuthenticationService
{
    public interface IAuthenticationService
    {
        bool IsUserLoggedIn();
        Task<Result> LogIn(string cashierNo = null, string pin = null, CancellationToken cancellationToken = default);
        Task<Result> LogOut();
        Task<StoreQrCode> GetStoreQrCode();
        void TryCancel();
    }
}
