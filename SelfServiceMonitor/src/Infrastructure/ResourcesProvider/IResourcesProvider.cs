/*
 * Gives access to a Xamarin.Forms resource dictionary.
 */
using Xamarin.Forms;

namespace SelfServiceMonitor.Infrastructure.ResourcesProvider
{
    public interface IResourcesProvider
    {
        ResourceDictionary Resources { get; }

    }
}
