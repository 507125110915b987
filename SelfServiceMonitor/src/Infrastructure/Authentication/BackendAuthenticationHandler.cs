/*
 * Sends backend requests with OIDC tokens and keeps secure storage in step with them. The handler
 * starts from the stored access and refresh tokens. When the base handler refreshes them,
 * TokenRefreshed writes back the new access token, its expiry and the new refresh token, so the
 * next handler built starts with current tokens. A response that still comes back 401 sends the
 * user to the login page.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using IdentityModel.OidcClient;
using SelfServiceMonitor.Infrastructure.SecureStorageService;

namespace SelfServiceMonitor.Infrastructure.Authentication
{
    public class BackendAuthenticationHandler : RefreshTokenDelegatingHandler
    {
        private readonly ISecureStorageService _secureStorageService;

        public BackendAuthenticationHandler(
            OidcClient client,
            ISecureStorageService secureStorage)
            : base(client, secureStorage.Get("access_token"), secureStorage.Get("refresh_token"))
        {
            _secureStorageService = secureStorage;
            // Requests leave through a new HttpClientHandler created for this handler.
            InnerHandler = new HttpClientHandler();
            TokenRefreshed += BackendAuthenticationHandler_TokenRefreshed;
        }
        
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var result = await base.SendAsync(request, cancellationToken);
            // After the switch the 401 response is still returned to the caller.
            if (result.StatusCode == HttpStatusCode.Unauthorized)
            {
                // Not kept for the next start either.
                _secureStorageService.Remove("refresh_token");
                ((App)App.Current).SwitchToLoginPage();
            }
            return result;
        }

        private void BackendAuthenticationHandler_TokenRefreshed(object sender, TokenRefreshedEventArgs e)
        {
            _secureStorageService.Set("access_token", e.AccessToken);
            // Saved as local-time text from ExpiresIn seconds; 3600 gives one hour after the
            // refresh.
            _secureStorageService.Set("access_token_exp_date", DateTime.Now.AddSeconds(e.ExpiresIn).ToString());
            _secureStorageService.Set("refresh_token", e.RefreshToken);
        }

        protected override void Dispose(bool disposing) {
            // Detaches the storage writes so a disposed handler no longer updates stored tokens.
            TokenRefreshed -= BackendAuthenticationHandler_TokenRefreshed;
            base.Dispose(disposing);
        }
    }
}
