/*
 * Encrypts text to Base64 and back with DES, using an 8-character code as the key and a fixed IV.
 * Both directions first validate their inputs, throwing ArgumentException, and then turn any later
 * failure into a fixed message string. StringExtension converts between string and SecureString,
 * zeroing the unmanaged copy it makes when reading one out.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace TALMEVIO.AppBlocks.Encryption
{
    /// <summary>
    /// Simple cryptographic class to encrypt and decrypt text using the DES algorithm
    /// </summary>
    public class SecureUrl
    {
        /// <summary>
        /// Fixed 8-byte IV matching the DES block size. Encrypt and decrypt must use the same
        /// value.
        /// </summary>
        private const string DESIV = "HGFEDCBA";
        /// <summary>
        /// Decrypts the given value.
        /// </summary>
        /// <param name="stringToDecrypt">The string to be decrypted.</param>
        /// <param name="code">The code used to decrypt the string.</param>
        /// <returns>The original string or a String message stating that decryption fail.</returns>
        public static string DESDecrypt(string stringToDecrypt, string code)
        {
            // Both checks run before the try, so their exceptions reach the caller. A null code or
            // input throws here too, from .Length.
            CheckCodeInput(code);
            CheckStringToDecryptInput(stringToDecrypt);

            try
            {
                byte[] key;
                byte[] IV;
                byte[] inputByteArray;

                // CheckCodeInput has already enforced exactly 8 characters, so this takes the
                // whole code as the 64-bit key.
                key = Convert2ByteArray(code.Substring(0, 8));
                IV = Convert2ByteArray(DESIV);
                // Malformed Base64 throws FormatException, which the catch turns into the failure
                // text.
                inputByteArray = Convert.FromBase64String(stringToDecrypt);
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                MemoryStream ms = new MemoryStream();
                var cs = new CryptoStream(ms, des.CreateDecryptor(key, IV), CryptoStreamMode.Write);
                cs.Write(inputByteArray, 0, inputByteArray.Length);
                // Writes the final block and handles padding. The output in ms is only complete
                // after this call.
                cs.FlushFinalBlock();

                return Encoding.UTF8.GetString(ms.ToArray());
            }
            catch
            {
                // Failure comes back as this return value rather than as an exception, so callers
                // must compare against this text.
                return "String can not be decrypted.";
            }
        }

        /// <summary>
        /// Check for invalid string to decrypt
        /// </summary>
        /// <param name="toDecrypt"></param>
        private static void CheckStringToDecryptInput(string toDecrypt)
        {
            if (toDecrypt.Length < 1)
            {
                throw new ArgumentException("Missing text input.");
            }
        }

        /// <summary>
        /// Check that the code is valid
        /// </summary>
        /// <param name="code"></param>
        private static void CheckCodeInput(string code)
        {
            // Exactly 8 characters are required, so lengths of 7 and 9 both throw. Only the length
            // is checked here.
            if (code.Length < 8)
            {
                throw new ArgumentException("Code to short. It need to be 8 characters.");
            }

            if (code.Length > 8)
            {
                throw new ArgumentException("Code to long. It need to be 8 characters.");
            }
        }

        /// <summary>
        /// Encrypts the given value.
        /// </summary>
        /// <param name="stringToEncrypt">The string to encrypt.</param>
        /// <param name="code">The code used to encrypt the string.</param>
        /// <returns>The encrypted string or a String message stating that encryption fail.</returns>
        public static string DESEncrypt(string stringToEncrypt, string code)
        {
            CheckCodeInput(code);
            // Encryption reuses the decrypt input check, so empty plaintext throws
            // ArgumentException.
            CheckStringToDecryptInput(stringToEncrypt);

            try
            {
                byte[] key;
                byte[] IV;
                byte[] inputByteArray;

                key = Convert2ByteArray(code.Substring(0, 8));
                IV = Convert2ByteArray(DESIV);
                // UTF-8 here matches the UTF-8 decode in DESDecrypt, so text round-trips when the
                // same code is used.
                inputByteArray = Encoding.UTF8.GetBytes(stringToEncrypt);
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                MemoryStream ms = new MemoryStream();
                var cs = new CryptoStream(ms, des.CreateEncryptor(key, IV), CryptoStreamMode.Write);
                cs.Write(inputByteArray, 0, inputByteArray.Length);
                cs.FlushFinalBlock();

                return Convert.ToBase64String(ms.ToArray());
            }
            catch
            {
                return "String can not be encrypted.";
            }
        }

        /// <summary>
        /// Maps each char to one byte. Convert.ToByte(char) throws OverflowException above 255, so
        /// such a code character ends in the failure text.
        /// </summary>
        private static byte[] Convert2ByteArray(string strInput)
        {
            int i;
            char[] aChar;
            byte[] aByteArray;

            aChar = strInput.ToCharArray();
            aByteArray = new byte[aChar.Length];

            for (i = 0; i <= aByteArray.Length - 1; i++)
            {
                aByteArray[i] = Convert.ToByte(aChar[i]);
            }
            return aByteArray;
        }
    }

    public static class StringExtension
    {


        /// <summary>
        /// A null SecureString gives an empty string rather than an exception.
        /// </summary>
        public static string ToInsecureString(this System.Security.SecureString value)
        {
            if (value == null)
            {
                return String.Empty;
            }

            IntPtr valuePtr = IntPtr.Zero;
            try
            {
                valuePtr = System.Runtime.InteropServices.Marshal.SecureStringToGlobalAllocUnicode(value);
                return System.Runtime.InteropServices.Marshal.PtrToStringUni(valuePtr);
            }
            finally
            {
                // Zeroes and frees the unmanaged copy even if PtrToStringUni throws. The returned
                // managed string itself is not cleared.
                System.Runtime.InteropServices.Marshal.ZeroFreeGlobalAllocUnicode(valuePtr);
            }
        }

        public static System.Security.SecureString ToSecureString(this string value)
        {

            System.Security.SecureString securePlainPassword = new System.Security.SecureString();
            // Null and empty input both yield an empty SecureString that is not read-only.
            if (String.IsNullOrEmpty(value))
            {
                return securePlainPassword;
            }
            if (value.Length > 0)
            {
                foreach (char c in value.ToCharArray())
                {
                    securePlainPassword.AppendChar(c);
                }
            }
            return securePlainPassword;
        }

    }
}
