/*
 * Implements IRepositoryFs by passing each call straight to File, Directory, FileInfo and
 * FileStream, so repository code can work against the interface.
 */
using System.IO;

namespace TALMEVIO.AppBlocks.Logging.Shipping
{
    public class RepositoryFs : IRepositoryFs
    {
        public void FileCopy(string sourceFileName, string destFileName, bool overwrite)
        {
            File.Copy(sourceFileName, destFileName, overwrite);
        }

        public void CreateDirectory(string path)
        {
            Directory.CreateDirectory(path);
        }

        public bool FileExists(string path)
        {
            return File.Exists(path);
        }

        public void DirectoryDelete(string path, bool recursive)
        {
            Directory.Delete(path, recursive);
        }

        public void FileDelete(string fileName)
        {
            File.Delete(fileName);
        }

        public string[] GetFilesInDirectory(string path, string searchPattern)
        {
            return Directory.GetFiles(path, searchPattern);
        }

        public bool DirectoryExists(string path)
        {
            return Directory.Exists(path);
        }

        /// <summary>
        /// The caller owns the returned stream and must dispose it to release the file.
        /// </summary>
        public Stream GetFileStream(string path, FileMode fileMode, FileAccess fileAccess)
        {
            return new FileStream(path, fileMode, fileAccess);
        }


        /// <summary>
        /// A missing file reports size 0, the same as an empty one.
        /// </summary>
        public long GetFileSize(string filename)
        {
            if (FileExists(filename))
            {
               return new FileInfo(filename).Length;
            }

            return 0;
        }

        public void CreateBlankFile(string filename)
        {
            // File.Create makes a new file or truncates an existing one to zero length. The using
            // block closes the handle at once, so the file is not left locked.
            using (File.Create(filename)){}
        }
    }
}
