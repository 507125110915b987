/*
 * Turns each incoming Azure Notification Hub push into a local Android notification. AzureListener
 * builds an intent back to MainActivity that carries the push data, wraps it in a one-shot,
 * immutable PendingIntent, and posts a notification whose title, text and icon come from
 * NotificationBuilder. NotificationBuilder reads a JSON SurveillanceRequest from the push data
 * when one is present, and otherwise uses the message's own title and body.
 */
using System;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using AndroidX.Core.App;
using System.Text.Json;
using SelfServiceMonitor.Infrastructure;
using SelfServiceMonitor.Resources;
using SurveillanceService.Contract.Surveillance;
using WindowsAzure.Messaging.NotificationHubs;

namespace SelfServiceMonitor.Droid.PushNotifications
{
    public class AzureListener : Java.Lang.Object, INotificationListener
    {
        public void OnPushNotificationReceived(Context context, INotificationMessage message)
        {
            var intent = new Intent(context, typeof(MainActivity));
            intent.AddFlags(ActivityFlags.SingleTop);
            // A tap reaches OnNewIntent as a tap on a notification the system posted does: main
            // action, this package as collapse key, the push data (with corellationId) as extras.
            intent.SetAction(Constants.entryPointAction).PutExtra("collapse_key", Constants.packageName);
            foreach (var data in message.Data)
            {
                intent.PutExtra(data.Key, data.Value);
            }
            // Request code 0 is used for every push, and OneShot lets the resulting PendingIntent
            // be sent only once.
            var pendingIntent = PendingIntent.GetActivity(context, 0, intent,
                (PendingIntentFlags.Immutable | PendingIntentFlags.OneShot));
            var notification = NotificationBuilder.MessageToNotification(message);
            var notificationBuilder = new NotificationCompat.Builder(context, MainActivity.CHANNEL_ID)
                .SetContentTitle(notification.Title)
                .SetSmallIcon(notification.Icon)
                .SetContentText(notification.Text)
                .SetAutoCancel(true)
                .SetShowWhen(false)
                .SetContentIntent(pendingIntent)
                .SetSound(Android.Net.Uri.Parse(
                    $"android.resource://{context.ApplicationContext?.PackageName}/raw/NewControl"));

            var notificationManager = NotificationManager.FromContext(context);
            // Notification ID 0 is used every time, so a new push replaces the previous
            // notification in the tray instead of adding another.
            notificationManager?.Notify(0, notificationBuilder.Build());
        }
        
    }

    public static class NotificationBuilder
    {
        public static global::SelfServiceMonitor.Droid.PushNotifications.Notification MessageToNotification(INotificationMessage message)
        {
            if (message.Data.ContainsKey("SurveillanceRequest"))
            {
                var request =
                    JsonSerializer.Deserialize<SurveillanceRequest>(message.Data["SurveillanceRequest"],
                        (JsonSerializerOptions)null);
                // A JSON null payload deserializes to null, and in that case null is returned
                // instead of a notification.
                if (request == null)
                {
                    return null;
                }

                var typeName = SurveillanceTypeMapper.ConvertTypeName(request.SurveillanceType);
                // When the POS has no name, the register label is followed by the number; for
                // example, register 3 with no name shows the Register text and then 3.
                var posName = request.PosUnit.PosName ?? $"{AppResources.Register} {request.PosUnit.PosNumber}";
                var text =
                    string.Format(AppResources.NotificationText, posName, typeName);
                var notification = new global::SelfServiceMonitor.Droid.PushNotifications.Notification()
                {
                    Title = typeName,
                    Text = text,
                    Icon = 2131492865
                };
                return notification;
            }

            // Without a SurveillanceRequest entry, the push's own title and body are shown
            // unchanged.
            return new global::SelfServiceMonitor.Droid.PushNotifications.Notification()
            {
                Title = message.Title,
                Text = message.Body,
                Icon = 2131492865
            };
        }
    }
    
    public class Notification
    {
        public string Title;
        public string Text;
        public int Icon;
    }
}
