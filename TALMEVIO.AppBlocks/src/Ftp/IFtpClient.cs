/*
 * Declares uploading string data under a given file name.
 */
namespace TALMEVIO.AppBlocks.Ftp
{
    public interface IFtpClient
    {
        void Upload(string data, string filename);
    }
}
