/*
 * Shows an alert with a title, a message and two buttons, and returns a handle that can hide the
 * alert or update its message.
 */
using System.Threading.Tasks;
using SelfServiceMonitor.Models;

namespace SelfServiceMonitor.Infrastructure
{
    public interface IDismissableAlertDialogService
    {
        Task<IDismissableAlert> Show(string title,
            string message,
            string accept,
            string cancel);
    }
}
