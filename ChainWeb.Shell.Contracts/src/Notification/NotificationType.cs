/*
 * Notification severity; values are implicit, from Success = 0 to Error = 3.
 */
namespace ChainWeb.Shell.Contracts.Notification
{
    public enum NotificationType
    {
        Success,
        Information,
        Warning,
        Error
    }
}
