/*
 * Turns one SurveillanceType into a notification-template object with a Notification part
 * (converted title and body text) and a Data part (the type's name plus fixed "$(...)" tokens).
 * The constructor builds both parts from the same value, and none of the properties can be set
 * afterwards.
 */
using SelfServiceMonitor.Converters;
using SurveillanceService.Contract.Surveillance;

public class NotificationTemplateBody
{
    public NotificationTemplateBodyNotification Notification { get; }

    public NotificationTemplateBodyData Data { get; }

    public NotificationTemplateBody(SurveillanceType surveillanceType)
    {
        Notification = new NotificationTemplateBodyNotification(surveillanceType);
        Data = new NotificationTemplateBodyData(surveillanceType);
    }

    public class NotificationTemplateBodyNotification
    {
        public string Title { get; }

        public string Body { get; }

        public NotificationTemplateBodyNotification(SurveillanceType surveillanceType)
        {
            Title = RequestStatusConverter.Convert(surveillanceType);
            // Only braces are interpolation holes, so "$(posUnit)" and the quotes stay literal; a
            // message M gives the text $(posUnit) + ' M'.
            Body = $"$(posUnit) + ' {RequestStatusConverter.ConvertToPushNotificationMessage(surveillanceType)}'";
        }
    }

    public class NotificationTemplateBodyData
    {
        private SurveillanceType _surveillanceType;

        public string Message { get { return "$(param1)"; } }

        /// <summary>
        /// Enum ToString returns the member name rather than its numeric value.
        /// </summary>
        public string SurveillanceType { get { return _surveillanceType.ToString(); } }

        public string PosUnit { get { return "$(posUnit)"; } }

        public NotificationTemplateBodyData(SurveillanceType surveillanceType)
        {
            _surveillanceType = surveillanceType;
        }
    }
}
