/*
 * Fetches the user profile and reports success as a boolean; the call can be cancelled.
 */
using System.Threading;
using System.Threading.Tasks;

namespace SelfServiceMonitor.Services.AuthorizationService
{
    public interface IAuthorizationService
    {
        Task<bool> GetUserProfile(CancellationToken cancellationToken);
    }
}
