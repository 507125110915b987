/*
 * Declares file and directory operations as an interface: copying, deleting, existence checks,
 * pattern-based listing, opened streams, sizes and blank-file creation.
 */
using System.IO;

namespace TALMEVIO.AppBlocks.Logging.Shipping
{
    public interface IRepositoryFs
    {
        void FileCopy(string sourceFileName, string destFileName, bool overwrite);
        void CreateDirectory(string path);

        bool FileExists(string path);
        void DirectoryDelete(string path, bool recursive);
        void FileDelete(string path);

        string[] GetFilesInDirectory(string path, string searchPattern);
        bool DirectoryExists(string path);
        /// <summary>
        /// FileMode and FileAccess are the System.IO enums, passed on to the implementation.
        /// </summary>
        Stream GetFileStream(string path, FileMode fileMode, FileAccess fileAccess);
        long GetFileSize(string filename);
        void CreateBlankFile(string filename);
    }
}
