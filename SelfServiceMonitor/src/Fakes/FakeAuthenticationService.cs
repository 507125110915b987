/*
 * Simulates sign-in without contacting any backend: LogIn puts a fixed user into app state, writes
 * a token to secure storage, waits one second and reports success. Login status is only a static
 * expiry time shared by every instance. IsUserLoggedIn therefore stays true for 30 minutes after
 * the last LogIn, and a LogOut from any instance ends it. LogOut also forgets the selected store,
 * both in stored properties and in app state.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using SelfServiceMonitor.Infrastructure.AppState;
using SelfServiceMonitor.Infrastructure.ApplicationProperties;
using SelfServiceMonitor.Models.Authentication;
using SelfServiceMonitor.Services.AuthenticationService;
using Xamarin.Essentials;

namespace SelfServiceMonitor.Fakes
{
    public class FakeAuthenticationService : IAuthenticationService
    {
        private readonly IAppState _appState;
        private readonly IApplicationProperties _applicationProperties;
        private const string TokenKey = "oauth_token";
        /// <summary>
        /// Starts at DateTime's default (year 1), which is earlier than any current time, so
        /// IsUserLoggedIn is false until LogIn runs.
        /// </summary>
        private static DateTime tokenExpirationDate = new DateTime();

        public FakeAuthenticationService(
            IApplicationProperties applicationProperties,
            IAppState appState)
        {
            _appState = appState;
            _applicationProperties = applicationProperties;
        }

        public async Task<Result> LogIn(string cashierNo, string pin, CancellationToken cancellationToken = default)
        {
            _appState.UserDetails.Set(new UserDetails()
            {
                FirstName = "Jack",
                LastName = "Sparrow",
                Username = "jacksparrow"
            });
            await SecureStorage.SetAsync(TokenKey, "token");
            tokenExpirationDate = DateTime.Now.AddMinutes(30);
            await Task.Delay(1000);
            return new Result( true );
        }

        public bool IsUserLoggedIn()
        {
            return tokenExpirationDate > DateTime.Now;
        }

        public async Task<Result> LogOut()
        {
            await _applicationProperties.RemoveProperty(ApplicationPropertyKeys.SelectedStore);
            _appState.CurrentStore.Set(null);
            tokenExpirationDate = new DateTime();
            // The Result carries whether secure storage actually had the token to remove.
            return new Result( SecureStorage.Remove(TokenKey));
        }

        public void TryCancel()
        {
            // No need to cancel for fake service
        }

        public Task<StoreQrCode> GetStoreQrCode()
        {
            return Task.FromResult((StoreQrCode)null);
        }
    }
}
