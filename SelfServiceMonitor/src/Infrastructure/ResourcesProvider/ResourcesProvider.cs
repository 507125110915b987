/*
 * Exposes the running application's resource dictionary through IResourcesProvider. It reads
 * Application.Current on every access.
 */
using Xamarin.Forms;

namespace SelfServiceMonitor.Infrastructure.ResourcesProvider
{
    public class ResourcesProvider : IResourcesProvider
    {
        public ResourceDictionary Resources => Application.Current.Resources;
    }
}
