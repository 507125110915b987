/*
 * Adds an MD5 extension that hashes a string's ASCII bytes and returns the digest as 32 uppercase
 * hex digits, the same steps LogSetupWriter uses for its file names.
 */
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace TALMEVIO.AppBlocks.Logging.Shipping
{
    public static class Md5Factory
    {
        public static string ToHexMd5String(this MD5 md5, string text)
        {
            var bytes = Encoding.ASCII.GetBytes(text);
            var hash = md5.ComputeHash(bytes);

            var sb = new StringBuilder();
            foreach (var b in hash)
            {
                sb.Append(b.ToString("X2"));
            }
            return sb.ToString();
        }
    }
}
