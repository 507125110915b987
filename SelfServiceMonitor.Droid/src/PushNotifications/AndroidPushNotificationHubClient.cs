/*
 * Connects the device to an Azure Notification Hub with a connection string fetched from the
 * backend, keeps a single store tag on the hub in step with store changes broadcast through
 * MessagingCenter, and unregisters on request. Init must run first: it resolves the backend client
 * and, through InitNotifications, starts the hub and sets Initialized, which UnRegister and the
 * store-change handler both check. A static semaphore serializes hub startup and tag updates. When
 * the hub reports a saved installation, a nested listener registers that installation ID with the
 * backend, together with per-type templates built by PushNotificationTemplateBuilder.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Runtime;
using SelfServiceMonitor.Infrastructure;
using SelfServiceMonitorBackend.Client.NotificationHubAccessApi;
using SelfServiceMonitorBackend.Contracts.NotificationHubAccessApi;
using SurveillanceService.Contract.PushNotifications;
using SurveillanceService.Contract.Surveillance;
using WindowsAzure.Messaging.NotificationHubs;
using Platform = Xamarin.Essentials.Platform;

namespace SelfServiceMonitor.Droid.PushNotifications
{
    using System.Threading;

    public class AndroidPushNotificationHubClient : IPushNotificationHubClient
    {
        /// <summary>
        /// Static, so every instance shares one lock; with a count of one, only a single startup or
        /// tag change can touch the hub at a time.
        /// </summary>
        private static readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1,1);
        private readonly string _hubName = "SelfServiceMonitor";
        private bool BackgroundMethodsInitialized { get; set; }
        private INotificationHubAccessApiClient _notificationHubAccessApiClient { get; set; }

        public async Task Init()
        {
            try
            {
                _notificationHubAccessApiClient = FreshMvvm.FreshIOC.Container.Resolve<INotificationHubAccessApiClient>();
                var connectionString = await _notificationHubAccessApiClient.GetConnectionString();
                var app = Platform.CurrentActivity.Application;
                // A null or empty connection string, or a missing application, skips startup
                // without any message and leaves Initialized false.
                if (!string.IsNullOrEmpty(connectionString) && app != null)
                {
                    await _semaphore.WaitAsync();
                    try
                    {
                        InitNotifications(app, connectionString);
                    }
                    finally
                    {
                        _semaphore.Release();
                    }
                }
            }
            catch (Java.Lang.Exception ex)
            {
                // Only Java exceptions are caught and logged here; any other exception thrown by
                // the steps above propagates out of Init.
                Console.WriteLine("Notification hub initializing failed with exception: " + ex.Message);
            }
        }

        public bool IsInitialized() => Initialized;


        /// <summary>
        /// Tears down only when initialized and then returns true: it clears the flag first,
        /// removes the current store tag, disables the hub and asks the backend to drop this
        /// installation ID. It returns false when the hub was never started.
        /// </summary>
        public bool UnRegister()
        {
            if (Initialized)
            {
                Initialized = false;
                if (RegisteredStore != null)
                {
                    NotificationHub.RemoveTag(SelfServiceMonitorNotificationHub.GetStoreNotificationTag(
                        RegisteredStore.Value));
                    RegisteredStore = null;
                }

                NotificationHub.Enabled = false;
                var installationId = NotificationHub.InstallationId;
                _notificationHubAccessApiClient.UnregisterDevice(installationId);
                return true;
            }

            return false;
        }

        private void InitNotifications(Android.App.Application application, string connectionString)
        {
            // Listeners and the MessagingCenter subscription are attached once per instance; a
            // repeated Init only restarts and re-enables the hub, so the store-change handler is
            // not subscribed twice.
            if (!BackgroundMethodsInitialized)
            {
                InitializeListeners();
                SubscribeToStoreChange();
                BackgroundMethodsInitialized = true;
            }

            NotificationHub.Start(application, _hubName, connectionString);
            NotificationHub.Enabled = true;
            // Initialized becomes true only after the hub has started and been enabled, so store
            // changes that arrive earlier are logged rather than applied as tags.
            Initialized = true;
        }

        public void InitializeListeners()
        {
            // AzureListener turns each incoming push into a visible notification; the two
            // installation listeners handle backend registration and save errors.
            NotificationHub.SetListener(new AzureListener());
            NotificationHub.SetInstallationSavedListener(new InstallationSavedListener());
            NotificationHub.SetInstallationSaveFailureListener(new InstallationSaveFailedListener());
        }

        public void SubscribeToStoreChange()
        {
            // The message payload is the store number. The handler holds the semaphore for its
            // whole body, so a tag change cannot interleave with InitNotifications, and each exit
            // path releases the semaphore itself.
            Xamarin.Forms.MessagingCenter.Subscribe<string, int>(typeof(Android.App.Application), "StoreChanged",
                async (sender, storeNo) =>
                {
                    await _semaphore.WaitAsync();
                    if (Initialized)
                    {
                        // The store is already tagged: nothing changes. For example, with store 12
                        // tagged, another StoreChanged for 12 returns here.
                        if (RegisteredStore == storeNo)
                        {
                            _semaphore.Release();
                            return;
                        }

                        // Moving from store 12 to store 15 removes the tag for 12 before adding
                        // the tag for 15, so the device carries at most one store tag at a time.
                        if (RegisteredStore != null)
                        {
                            NotificationHub.RemoveTag(SelfServiceMonitorNotificationHub.GetStoreNotificationTag(
                                RegisteredStore.Value));
                        }

                        NotificationHub.AddTag(SelfServiceMonitorNotificationHub.GetStoreNotificationTag(storeNo));
                        RegisteredStore = storeNo;
                    }
                    else
                    {
                        Console.WriteLine("NotificationHub not properly started on device.");
                    }

                    _semaphore.Release();
                });
        }

        /// <summary>
        /// Null means no store tag is currently on the hub.
        /// </summary>
        private int? RegisteredStore { get; set; } = null;
        private bool Initialized { get; set; } = false;


        private class InstallationSavedListener : Java.Lang.Object, IInstallationAdapterListener
        {
            /// <summary>
            /// The listener holds no reference to its outer client, so it resolves
            /// IPushNotificationHubClient from the container and registers with the backend only if
            /// that instance reports itself initialized.
            /// </summary>
            public async void OnInstallationSaved(Installation installation)
            {
                Console.WriteLine("Installation successfully saved with Installation ID: " + installation.InstallationId);
                var pushNotificationHubClient =
                    FreshMvvm.FreshIOC.Container.Resolve<IPushNotificationHubClient>();
                if (pushNotificationHubClient.IsInitialized())
                {
                    IDictionary<SurveillanceType, NotificationTemplateDetails>
                        templatesExpectedByAppBackend = PushNotificationTemplateBuilder.GetNotificationTemplateDetails();
                    var notificationHubAccessApiClient =
                        FreshMvvm.FreshIOC.Container.Resolve<INotificationHubAccessApiClient>();
                    await notificationHubAccessApiClient.RegisterDevice(installation.InstallationId,
                        templatesExpectedByAppBackend);
                }
            }
        }

        private class InstallationSaveFailedListener : Java.Lang.Object, IInstallationAdapterErrorListener
        {
            public void OnInstallationSaveError(Java.Lang.Exception javaException)
            {
                Java.Lang.Throwable err = Java.Lang.Throwable.FromException(javaException);
                Console.WriteLine("Save installation failed with exception: " + err.Message);
            }
        }
    }

    public static class PushNotificationTemplateBuilder
    {
       /// <summary>
       /// Builds one template for each type in NotificatedSurveillanceTypes. The title is the
       /// type's display name, and the body is the $(posUnit) placeholder followed by the type's
       /// push message in single quotes. A type listed twice would overwrite its own entry.
       /// </summary>
       public static IDictionary<SurveillanceType, NotificationTemplateDetails> GetNotificationTemplateDetails()
        {
            var templatesExpectedByAppBackend =
                new Dictionary<SurveillanceType, NotificationTemplateDetails>();
            foreach (var surveillanceType in SelfServiceMonitorNotificationHub.NotificatedSurveillanceTypes)
            {
                var notificationTemplateDetail =
                    new NotificationTemplateDetails()
                    {
                        Title = SurveillanceTypeMapper.ConvertTypeName(surveillanceType),
                        Body = "$(posUnit) + ' " +
                               SurveillanceTypeMapper.ConvertTypeToPushNotificationMessage(surveillanceType) + "'"
                    };
                templatesExpectedByAppBackend[surveillanceType] = notificationTemplateDetail;
            }

            return templatesExpectedByAppBackend;
        }
    }
}
