using ChainWeb.Shell.Contracts.Common;
using ChainWeb.Shell.Contracts.Module;
using System;

namespace ChainWeb.Shell.Contracts.Notification
{
    /// <summary>
    /// Notification as stored and shown to one user, with fields filled in by the service.
    /// </summary>
    public class UserNotification
    {
        public int Id { get; set; }

        /// <summary>
        /// Generated automatically by the ChainWeb Shell Service. Set when notification is pushed.
        /// </summary>
        public DateTimeOffset TimestampUtc { get; set; }

        /// <summary>
        /// Lets notifications from the same operation be linked together.
        /// </summary>
        public string CorrelationId { get; set; }

        /// <summary>
        /// Generated automatically by the ChainWeb Shell Service. Set when notification is pushed.
        /// </summary>
        public string Username { get; set; }

        public string Source { get; set; }

        /// <summary>
        /// Module that raised the notification, with its display name for the user.
        /// </summary>
        public ModuleInformation Module { get; set; }

        public string BusinessActivity { get; set; }

        public NotificationType NotificationType { get; set; }

        public ResourceStrings UserMessage { get; set; }

        public ResourceStrings Description { get; set; }

        /// <summary>
        /// Typed as Uri here, while the push contract sends it as a string.
        /// </summary>
        public Uri ActionUrl { get; set; }

        public ResourceStrings ActionText { get; set; }

        /// <summary>
        /// Generated automatically by the ChainWeb Shell Service.
        /// </summary>
        public bool Dismissed { get; set; }

        /// <summary>
        /// Null until the notification has been dismissed.
        /// </summary>
        public DateTimeOffset? DismissedDate { get; set; }
    }
}
