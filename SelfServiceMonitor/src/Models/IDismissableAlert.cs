/*
 * Handle to a shown alert: a nullable awaitable result, hiding, and message updates.
 */
using System.Threading.Tasks;

namespace SelfServiceMonitor.Models
{
    public interface IDismissableAlert
    {
        Task<bool?> Result { get; }
        Task Hide();

        void UpdateMessage(string message);
    }
}
