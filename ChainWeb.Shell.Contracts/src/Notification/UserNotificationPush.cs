/*
 * The fields supplied when pushing a notification. Compared with UserNotification it has no id,
 * username, module or dismissal fields, and ActionUrl is a plain string rather than a Uri.
 */
using ChainWeb.Shell.Contracts.Common;
using System;

namespace ChainWeb.Shell.Contracts.Notification
{
    public class UserNotificationPush
    {
        public DateTimeOffset TimestampUtc { get; set; }

        public string CorrelationId { get; set; }

        public string Source { get; set; }

        public string BusinessActivity { get; set; }

        public NotificationType NotificationType { get; set; }

        public ResourceStrings UserMessage { get; set; }

        public ResourceStrings Description { get; set; }

        public string ActionUrl { get; set; }

        public ResourceStrings ActionText { get; set; }
    }
}
