// Stands for the FFImageLoading and FFImageLoading.Config namespaces: the app imports them and uses nothing in them.
namespace FFImageLoading
{
    internal static class ImageService
    {
    }
}

namespace FFImageLoading.Config
{
    internal class Configuration
    {
    }
}
