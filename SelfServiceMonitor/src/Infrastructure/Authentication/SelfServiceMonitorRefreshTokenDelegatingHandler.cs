/*
 * Adds a Bearer access token from an OidcClient to outgoing HTTP requests, refreshing it through
 * the refresh token when the access token is missing or expires within three minutes. SendAsync
 * reads the token, calls RefreshTokensAsync when needed, and then reads the token again. Token
 * state is shared across all requests and guarded by one SemaphoreSlim, whose waits give up after
 * Timeout. A successful refresh stores the new values and notifies TokenRefreshed subscribers on a
 * thread-pool task. A failed refresh logs the error and shows one shared inactivity alert.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using AsyncAwaitBestPractices;
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Results;
using Microsoft.Extensions.Logging;
using SelfServiceMonitor.Infrastructure.NotificationService;
using SelfServiceMonitor.Resources;

namespace SelfServiceMonitor.Infrastructure.Authentication
{
    public class SelfServiceMonitorRefreshTokenDelegatingHandler : DelegatingHandler
    {
        private readonly OidcClient _oidcClient;
        private readonly ILogger _logger;
        /// <summary>
        /// After construction, these two fields are read and written only while _lock is held.
        /// </summary>
        private string _accessToken;
        private string _refreshToken;
        private DateTimeOffset _accessTokenExpiration;

        /// <summary>
        /// Sets the longest wait for _lock in both GetAccessTokenAsync and RefreshTokensAsync; the
        /// default is 10 seconds.
        /// </summary>
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(10);

        private INotificationService _notificationService;

        /// <summary>
        /// Holds the pending inactivity alert, which overlapping failed refreshes share so they
        /// show one alert; ClearAlertTask resets it.
        /// </summary>
        private Task<Models.IDismissableAlert?>? alertTask;

        private bool _disposed;
        private readonly SemaphoreSlim _lock = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Sets the refresh window: a token expiring within this many minutes is refreshed before
        /// use.
        /// </summary>
        private const int AccessTokenExpirationCheckTimeInMinutes = 3;

        /// <summary>
        /// Starts with an empty delegate, so the event is not null before anyone subscribes.
        /// </summary>
        public event EventHandler<TokenRefreshedEventArgs> TokenRefreshed = delegate
        {
        };

        public SelfServiceMonitorRefreshTokenDelegatingHandler(OidcClient oidcClient, string accessToken, string refreshToken, DateTimeOffset accessTokenExpiration, INotificationService notificationService, HttpMessageHandler? innerHandler = null)
        {
            _oidcClient = oidcClient ?? throw new ArgumentNullException(nameof(oidcClient));

            _accessToken = accessToken;
            _notificationService = notificationService;
            _logger = _oidcClient.Options.LoggerFactory.CreateLogger<RefreshTokenDelegatingHandler>();

            // A blank refresh token is rejected because every refresh depends on it. The access
            // token may be blank, which forces a refresh on the first send.
            if (refreshToken.IsMissing())
            {
                throw new ArgumentNullException(nameof(refreshToken));
            }
            _refreshToken = refreshToken;

            // When innerHandler is null, InnerHandler is left unset and must be assigned before
            // the first request, as DelegatingHandler requires.
            if (innerHandler != null)
            {
                InnerHandler = innerHandler;
            }

            _accessTokenExpiration = accessTokenExpiration;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var token = await GetAccessTokenAsync(cancellationToken);
            // Example: a token expiring two minutes from now falls before now plus three minutes,
            // so it is refreshed first.
            if (token.IsMissing() || IsAccessTokenExpired(cancellationToken))
            {
                var result = await RefreshTokensAsync(cancellationToken);
                if (result == false)
                {
                    // If the refresh failed or the lock could not be taken within Timeout, the
                    // handler answers locally with 401 and never contacts the server.
                    return new HttpResponseMessage(HttpStatusCode.Unauthorized)
                    {
                        RequestMessage = request
                    };
                }

                // Reads the token again because the refresh replaced _accessToken. A missing value
                // here, such as a null from a lock wait that timed out, is reported as 408.
                token = await GetAccessTokenAsync(cancellationToken);
                if (token.IsMissing())
                {
                    return new HttpResponseMessage(HttpStatusCode.RequestTimeout)
                    {
                        RequestMessage = request
                    };
                }
            }

            // Replaces any Authorization header the caller had set.
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);

            return await base.SendAsync(request, cancellationToken)
                .ConfigureAwait(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && !_disposed)
            {
                _disposed = true;
                // The _disposed flag stops a second Dispose from disposing the semaphore again.
                _lock.Dispose();
            }

            base.Dispose(disposing);
        }

        private async Task<bool> RefreshTokensAsync(CancellationToken cancellationToken)
        {
            // Callers are serialized, and each caller that takes the lock makes its own refresh
            // call. If the lock is not acquired within Timeout, the method falls through and
            // returns false.
            if (await _lock.WaitAsync(Timeout, cancellationToken).ConfigureAwait(false))
            {
                if (_refreshToken.IsMissing())
                {
                    return false;
                }

                try
                {
                    var response = await _oidcClient.RefreshTokenAsync(_refreshToken, cancellationToken: cancellationToken).ConfigureAwait(false);

                    if (!response.IsError)
                    {
                        _accessToken = response.AccessToken;

                        // Keeps the current refresh token when the server does not issue a new
                        // one.
                        if (response.RefreshToken.IsPresent())
                        {
                            _refreshToken = response.RefreshToken;
                        }

                        _accessTokenExpiration = response.AccessTokenExpiration;

                        var handlers = TokenRefreshed;
                        if (handlers != null)
                        {
                            // Handlers run on a thread-pool task that is not awaited, so the
                            // method returns true without waiting for them. Each handler runs in
                            // its own try/catch, so one that throws does not stop the rest.
                            _ = Task.Run(() =>
                              {
                                  foreach (var action in handlers.GetInvocationList())
                                  {
                                      try
                                      {
                                          var handler = action as EventHandler<TokenRefreshedEventArgs>;
                                          if (handler != null)
                                          {
                                              // The event arguments carry ExpiresIn from the
                                              // response, not the computed AccessTokenExpiration.
                                              handler(this, new TokenRefreshedEventArgs(
                                                  response.AccessToken,
                                                  response.RefreshToken,
                                                  response.ExpiresIn,
                                                  response.IdentityToken));
                                          }
                                      }
                                      catch
                                      {
                                          // noop
                                      }
                                  }
                              }).ConfigureAwait(false);
                        }

                        return true;
                    }

                    _logger.LogError($"Failed on {nameof(RefreshTokensAsync)}: {response.Error} - {response.ErrorDescription}");
                    // This is awaited inside the try, so _lock stays held until the alert is shown
                    // and its result completes.
                    await ShowInactivityError();
                }
                finally
                {
                    _lock.Release();
                }
            }

            return false;
        }

        private async Task<string?> GetAccessTokenAsync(CancellationToken cancellationToken)
        {
            if (await _lock.WaitAsync(Timeout, cancellationToken).ConfigureAwait(false))
            {
                try
                {
                    return _accessToken;
                }
                finally
                {
                    _lock.Release();
                }
            }
            else
            {
                return null;
            }
        }

        private bool IsAccessTokenExpired(CancellationToken cancellationToken)
        {
            // Returns true when the expiry falls before the current UTC time plus three minutes.
            return _accessTokenExpiration < DateTimeOffset.UtcNow.AddMinutes(AccessTokenExpirationCheckTimeInMinutes);
        }
    
        /// <summary>
        /// Every caller awaits the same alertTask, so overlapping failures show a single alert.
        /// After the user answers, the shared task is cleared so a later failure can show a new
        /// alert.
        /// </summary>
        async Task ShowInactivityError()
        {
            if (alertTask == null)
            {
                alertTask = _notificationService.DisplayDismissableAlert(
                 AppResources.GenericErrorTitle,
                 AppResources.InactivityErrorMessage,
                 AppResources.Cancel,
                 AppResources.Ok);
            }

            var alert = await alertTask;

            if (alert != null)
            {
                _ = await alert.Result;
                ClearAlertTask().SafeFireAndForget();
            }
        }

        async Task ClearAlertTask()
        {
            // Because of the one-second delay, a failure just after dismissal reuses the finished
            // task and shows no new alert.
            await Task.Delay(TimeSpan.FromSeconds(1));
            alertTask = null;
        }
    }
}
