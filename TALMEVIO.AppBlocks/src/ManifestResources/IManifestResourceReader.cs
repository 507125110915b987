/*
 * Declares reading a resource by full path as a stream or as a string, or testing that it exists.
 */
using System.IO;

namespace TALMEVIO.AppBlocks.ManifestResources
{
    public interface IManifestResourceReader
    {
        Stream GetResourceStream(string fullFilePath);
        string GetResourceString(string fullFilePath);
        bool HasResource(string fullFilePath);
    }
}
