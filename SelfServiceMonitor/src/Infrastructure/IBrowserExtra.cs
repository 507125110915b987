/*
 * Exposes the completion source of a browser result and a cancel attempt.
 */
using System.Threading.Tasks;
using IdentityModel.OidcClient.Browser;

namespace SelfServiceMonitor.Infrastructure
{
    public interface IBrowserExtra
    {
        TaskCompletionSource<BrowserResult> BrowserInvokedTcs { get; }
        void TryCancel();
    }
}
