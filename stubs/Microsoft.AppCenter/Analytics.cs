// Stands for Microsoft.AppCenter.Analytics: the app imports the namespace and uses nothing in it.
namespace Microsoft.AppCenter.Analytics
{
    internal static class Analytics
    {
    }
}
