/*
 * Pushes the camera scan page modally and hands its page model a TaskCompletionSource. The
 * returned task completes when that page model sets the result. Null text arguments leave the page
 * model's own texts in place.
 */
using FreshMvvm;
using SelfServiceMonitor.PageModels;
using System.Threading.Tasks;

namespace SelfServiceMonitor.Infrastructure.FreshMvvmExtensions
{
    public static class CoreMethodExtensions
    {
        public static async Task<string> DisplayCameraScan(this IPageModelCoreMethods coreMethods, string headerText = null, string infoText = null, string closeText = null)
        {
            TaskCompletionSource<string> result = new TaskCompletionSource<string>();

            await coreMethods.PushPageModel<CameraScanPageModel>(pageModel =>
            {
                if (headerText != null)
                    pageModel.HeaderText = headerText;
                if (infoText != null)
                    pageModel.InfoText = infoText;
                if (closeText != null)
                    pageModel.CloseText = closeText;
                pageModel.Result = result;
            }, true, true);

            // Awaiting the push above only waits for navigation; the scanned string arrives here
            // once the result is set.
            return await result.Task;
        }
    }
}
