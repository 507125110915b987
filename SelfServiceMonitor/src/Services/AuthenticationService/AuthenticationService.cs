using System;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Net.Http;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using FreshMvvm;
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Browser;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using SelfServiceMonitor.Infrastructure;
using SelfServiceMonitor.Infrastructure.ApplicationProperties;
using SelfServiceMonitor.Infrastructure.AppState;
using SelfServiceMonitor.Infrastructure.SecureStorageService;
using SelfServiceMonitor.Models.Authentication;
using SelfServiceMonitor.Services.AuthenticationService.OidcClient;
using SelfServiceMonitorBackend.Contracts.StoreApi;

namespace SelfServiceMonitor.Services.AuthenticationService
{
    /// <summary>
    /// Signs in through OIDC: by e-mail in the platform browser, or with a cashier number and PIN
    /// on the tenant's on-premises login page. Tokens are kept in secure storage, so a stored
    /// sign-in survives a restart; the OIDC client is then rebuilt from the stored identity token's
    /// issuer.
    /// </summary>
    public class AuthenticationService : IAuthenticationService
    {
        /// <summary>
        /// The on-premises login page reports its error list joined by this separator.
        /// </summary>
        private const string ErrorSeparator = "$$$";

        private readonly IOidcClientBuilder _oidcClientBuilder;
        private readonly ISecureStorageService _secureStorage;
        private readonly IApplicationProperties _applicationProperties;
        private readonly IAppState _appState;
        private readonly ILogger _logger;
        private IdentityModel.OidcClient.OidcClient _oidcClient;

        public AuthenticationService(IOidcClientBuilder oidcClientBuilder, ISecureStorageService secureStorage,
            IApplicationProperties applicationProperties, IAppState appState, ILoggerFactory loggerFactory)
        {
            _oidcClientBuilder = oidcClientBuilder;
            _secureStorage = secureStorage;
            _applicationProperties = applicationProperties;
            _appState = appState;
            _logger = loggerFactory.CreateLogger<AuthenticationService>();
        }

        private bool IsCashierLogin => _applicationProperties.GetProperty(ApplicationPropertyKeys.LoginType, LoginType.Email) == LoginType.Cashier;

        /// <summary>
        /// True when a refresh token and an identity token are stored. The first time after a
        /// start, this also rebuilds and registers the OIDC client the backend calls need.
        /// </summary>
        public bool IsUserLoggedIn()
        {
            var identityToken = _secureStorage.Get(AuthenticationStorageKeys.IdentityTokenKey);
            if (string.IsNullOrEmpty(identityToken) || string.IsNullOrEmpty(_secureStorage.Get(AuthenticationStorageKeys.RefreshTokenKey)))
            {
                return false;
            }

            if (_oidcClient == null)
            {
                try
                {
                    var jwt = new JwtSecurityTokenHandler().ReadJwtToken(identityToken);
                    _oidcClient = Builder().BuildAndRegister(jwt.Issuer);
                    SetUserDetails(jwt.Claims);
                }
                catch (Exception e)
                {
                    _logger.LogWarning(e, "The stored sign-in could not be restored");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// With no cashier number and PIN, the default (e-mail) login is used; otherwise the
        /// tenant saved from the store QR code. A cancelled sign-in gives an undecided result,
        /// errors from the login page come back in Errors.
        /// </summary>
        public async Task<Result> LogIn(string cashierNo = null, string pin = null, CancellationToken cancellationToken = default)
        {
            var cashier = !string.IsNullOrEmpty(cashierNo) || !string.IsNullOrEmpty(pin);
            try
            {
                var builder = cashier
                    ? _oidcClientBuilder.UseOnPremLogin(_applicationProperties.GetProperty<string>(ApplicationPropertyKeys.TenantId, null)).SetCashierCredentials(cashierNo, pin)
                    : _oidcClientBuilder.UseDefaultLogin();
                _oidcClient = await builder.BuildAndRegister();

                // Only the wait in the browser can be cancelled (the login page cancels when it
                // appears again, as it does when the browser hands back to the app); once the
                // browser has answered, the code is redeemed regardless.
                var state = await _oidcClient.PrepareLoginAsync();
                BrowserResult browserResult;
                using (cancellationToken.Register(TryCancel))
                {
                    browserResult = await _oidcClient.Options.Browser.InvokeAsync(new BrowserOptions(state.StartUrl, _oidcClient.Options.RedirectUri), cancellationToken);
                }

                if (browserResult.ResultType != BrowserResultType.Success)
                {
                    _logger.LogWarning("Sign-in failed in the browser: {Result} {Error}", browserResult.ResultType, browserResult.Error);
                    if (browserResult.ResultType == BrowserResultType.UserCancel)
                    {
                        return new Result();
                    }

                    return cashier && browserResult.Error?.Contains(ErrorSeparator) == true
                        ? new Result(browserResult.Error.Split(new[] { ErrorSeparator }, StringSplitOptions.RemoveEmptyEntries))
                        : new Result(false);
                }

                var result = await _oidcClient.ProcessResponseAsync(browserResult.Response, state);
                if (result.IsError)
                {
                    _logger.LogWarning("Sign-in failed: {Error} {Description}", result.Error, result.ErrorDescription);
                    return new Result(false);
                }

                await _secureStorage.SetAsync(AuthenticationStorageKeys.AccessTokenKey, result.AccessToken);
                await _secureStorage.SetAsync(AuthenticationStorageKeys.AccessTokenExpirationKey, result.AccessTokenExpiration.LocalDateTime.ToString());
                await _secureStorage.SetAsync(AuthenticationStorageKeys.RefreshTokenKey, result.RefreshToken);
                await _secureStorage.SetAsync(AuthenticationStorageKeys.IdentityTokenKey, result.IdentityToken);
                SetUserDetails(result.User.Claims);
                return new Result(true);
            }
            catch (Exception e)
            {
                _logger.LogWarning(e, "Sign-in failed");
                return cancellationToken.IsCancellationRequested ? new Result() : new Result(false);
            }
        }

        /// <summary>
        /// Ends the session at the sign-in service (best effort) and forgets the tokens. After an
        /// e-mail sign-in the chosen store is forgotten too; a cashier device keeps the store from
        /// its QR code.
        /// </summary>
        public async Task<Result> LogOut()
        {
            var identityToken = await _secureStorage.GetAsync(AuthenticationStorageKeys.IdentityTokenKey);
            if (_oidcClient != null && !string.IsNullOrEmpty(identityToken))
            {
                try
                {
                    var endSessionUrl = await _oidcClient.PrepareLogoutAsync(new LogoutRequest { IdTokenHint = identityToken });
                    using (var httpClient = new HttpClient())
                    {
                        await httpClient.GetAsync(endSessionUrl);
                    }
                }
                catch (Exception e)
                {
                    _logger.LogWarning(e, "The session could not be ended at the sign-in service");
                }
            }

            var removed = _secureStorage.Remove(AuthenticationStorageKeys.RefreshTokenKey);
            _secureStorage.Remove(AuthenticationStorageKeys.AccessTokenKey);
            _secureStorage.Remove(AuthenticationStorageKeys.AccessTokenExpirationKey);
            _secureStorage.Remove(AuthenticationStorageKeys.IdentityTokenKey);
            _oidcClient = null;
            FreshIOC.Container.Unregister<IdentityModel.OidcClient.OidcClient>(string.Empty);

            if (!IsCashierLogin)
            {
                await _applicationProperties.RemoveProperty(ApplicationPropertyKeys.SelectedStore);
                _appState.CurrentStore.Set(null);
            }
            await _applicationProperties.UserLogout();
            return new Result(removed);
        }

        /// <summary>
        /// The current store with the tenant, for setting up another device: the tenant of the
        /// signed-in user, else the one saved from a store QR code. Null without either.
        /// </summary>
        public async Task<StoreQrCode> GetStoreQrCode()
        {
            var store = _appState.CurrentStore.Get();
            var identityToken = await _secureStorage.GetAsync(AuthenticationStorageKeys.IdentityTokenKey);
            var tenantId = string.IsNullOrEmpty(identityToken) ? null : new JwtSecurityTokenHandler().ReadJwtToken(identityToken).Claims.FirstOrDefault(c => c.Type == "tenant")?.Value;
            if (string.IsNullOrEmpty(tenantId))
            {
                tenantId = _applicationProperties.GetProperty<string>(ApplicationPropertyKeys.TenantId, null);
            }

            if (store == null || string.IsNullOrEmpty(tenantId))
            {
                return null;
            }

            // A copy, because the QR page blanks some of the store's fields.
            return new StoreQrCode { StoreInfo = JsonConvert.DeserializeObject<StoreInfo>(JsonConvert.SerializeObject(store)), TenantId = tenantId };
        }

        public void TryCancel()
        {
            (_oidcClient?.Options.Browser as IBrowserExtra)?.TryCancel();
        }

        private IOidcClientBuilder Builder()
        {
            return IsCashierLogin
                ? _oidcClientBuilder.UseOnPremLogin(_applicationProperties.GetProperty<string>(ApplicationPropertyKeys.TenantId, null))
                : _oidcClientBuilder.UseDefaultLogin();
        }

        private void SetUserDetails(System.Collections.Generic.IEnumerable<Claim> claims)
        {
            var list = claims.ToList();
            string Value(string type) => list.FirstOrDefault(c => c.Type == type)?.Value;
            _appState.UserDetails.Set(new UserDetails
            {
                FirstName = Value("given_name"),
                LastName = Value("family_name"),
                Username = Value("preferred_username") ?? Value("sub")
            });
        }
    }
}
