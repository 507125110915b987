using System;
using System.IO;
using System.IO.Compression;

namespace TALMEVIO.AppBlocks.Compression
{
    /// <summary>
    /// Utility to compress and decompress Json messages.
    /// </summary>
    /// <remarks>Simplification. The maximum length of the JSON text is 8000 bytes.
    /// Use string or nvarchar(max) to store the text. If the size of a JSON text is more than 8000 bytes, 
    /// a trigger or constraint to check JSON text will fail.
    /// Not handled here, make sure the data packages are small enough to be handle by the sql server.
    /// In addition. It is expensive to convert lots of small strings to big ones with the string concatenation used here.
    /// Limiting used to when the input messages are large and likely to compress efficiently.
    /// <see cref="https://docs.microsoft.com/en-us/previous-versions/sql/sql-server-2016/dn921897(v=sql.130)?redirectedfrom=MSDN"/>
    /// </remarks>
    public static class TALMEVIOCompress
    {
        /// <summary>
        /// Compress the input with Gzip and base64.
        /// </summary>
        /// <param name="input">String to apply compression to</param>
        /// <returns>Compressed input</returns>
        public static string GzipAndBase64Compress(string input)
        {
            // Text becomes bytes through Encoding.Default, so the decompressing side must use the
            // same default encoding to get the text back.
            return Base64Encode(Gzip(input));
        }

        /// <summary>
        /// Uncompress a Gzip+base64 compressed string.
        /// </summary>
        /// <param name="input">Gzip+base64 compressed string.</param>
        /// <returns>Uncompressed string</returns>
        public static string Base64AndGunzipDecompress(string input)
        {
            // An estimate of 0 falls back in Gunzip to three times the compressed length.
            return Base64AndGunzipDecompressWithEstimate(input, 0);
        }

        /// <summary>
        /// Uncompress a Gzip+base64 compressed string.
        /// </summary>
        /// <param name="input">Gzip+base64 compressed string.</param>
        /// <returns>Uncompressed string</returns>
        public static string Base64AndGunzipDecompressWithEstimate(string input, int estimatedUncompressedLength)
        {
            return Gunzip(Base64Decode(input), estimatedUncompressedLength);
        }


        /// <summary>
        /// Uncompress a Gzip compressed string.
        /// </summary>
        /// <param name="compressedArray">Compressed byte array.</param>
        /// <param name="estimatedUncompressedLength">Estimated length of the uncompressed text.</param>
        /// <returns>Uncompressed string</returns>
        public static string Gunzip(byte[] compressedArray, int estimatedUncompressedLength)
        {
            if (estimatedUncompressedLength < compressedArray.Length)
            {
                // For example, 1,000 compressed bytes give a 3,000-byte read block.
                estimatedUncompressedLength = compressedArray.Length * 3;
            }

            byte[] decompressedArray;
            using (var decompressedStream = new MemoryStream(compressedArray))
            {
                // leaveOpen is false, so disposing zipStream also disposes the memory stream.
                using (var zipStream = new GZipStream(decompressedStream, CompressionMode.Decompress, false))
                {
                    decompressedArray = RetrieveBytesFromStream(zipStream, estimatedUncompressedLength);
                    zipStream.Close();
                }

                decompressedStream.Close();
            }
            return ToString(decompressedArray);
        }

        /// <summary>
        /// Compress the input with Gzip
        /// </summary>
        /// <param name="input">Uncompressed string</param>
        /// <returns>Gzip compressed string.</returns>
        public static byte[] Gzip(string input)
        {
            byte[] compressedArray;
            using (var compressedStream = new MemoryStream())
            {
                // leaveOpen is true, which keeps compressedStream usable after zipStream closes.
                using (var zipStream = new GZipStream(compressedStream, CompressionMode.Compress, true))
                {
                    var bytesToCompress = ToByteArray(input);
                    zipStream.Write(bytesToCompress, 0, bytesToCompress.Length);
                    // Closing writes the final gzip block and trailer. ToArray must come after
                    // this, or the output is truncated.
                    zipStream.Close();
                }
                compressedArray = compressedStream.ToArray();
                compressedStream.Close();
            }
            return compressedArray;
        }

        /// <summary>
        /// Decode a base64 string input
        /// </summary>
        /// <param name="input">Base64 encoded string.</param>
        /// <returns>Byte array.</returns>
        public static byte[] Base64Decode(string input)
        {
            var base64Chars = input.ToCharArray();
            // Throws FormatException on invalid base64 input.
            return Convert.FromBase64CharArray(base64Chars, 0, base64Chars.Length);
        }

        /// <summary>
        /// A helper function that base64 encodes the gzipped string
        /// </summary>
        /// <param name="input"></param>
        /// <returns>base64 encoded Gzipped version of input string.</returns>
        public static string Base64Encode(byte[] input)
        {
            // None inserts no line breaks into the output.
            return Convert.ToBase64String(input, 0, input.Length, Base64FormattingOptions.None);
        }

        /// <summary>
        /// Get the bytes from the stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        /// <param name="blocksize">Number of bytes.</param>
        /// <returns>Byte array.</returns>
        private static byte[] RetrieveBytesFromStream(Stream stream, int blocksize)
        {
            var totalData = new byte[0];
            var totalBytesRead = 0;

            while (true)
            {
                // Each pass grows the buffer to the bytes read so far plus one block, and copies
                // over what was already read.
                var oldData = (byte[])totalData.Clone();
                totalData = new byte[totalBytesRead + blocksize];
                oldData.CopyTo(totalData, 0);

                var bytesActuallyRead = stream.Read(totalData,
                                                     totalBytesRead,
                                                     blocksize);
                // Only a read of 0 ends the loop; short reads keep it going.
                if (bytesActuallyRead == 0)
                {
                    break;
                }

                totalBytesRead += bytesActuallyRead;
            }

            // Trims the unused tail of the last block.
            var buffer = (byte[])totalData.Clone();
            totalData = new byte[totalBytesRead];
            Array.Copy(buffer, totalData, totalBytesRead);
            return totalData;
        }

        /// <summary>
        /// Convert the string into a byte array.
        /// </summary>
        /// <param name="stringToConvert">String to convert to byte array.</param>
        /// <returns>Byte array.</returns>
        private static byte[] ToByteArray(string stringToConvert)
        {
            // Encoding.Default differs by platform: it is UTF-8 on .NET Core and the system ANSI
            // code page on .NET Framework.
            return System.Text.Encoding.Default.GetBytes(stringToConvert);

        }

        /// <summary>
        /// Convert data from byte array into a string.
        /// </summary>
        /// <param name="data">Byte array.</param>
        /// <returns>Converted byte array.</returns>
        private static string ToString(byte[] data)
        {
            return System.Text.Encoding.Default.GetString(data, 0, data.Length);
        }

    }
}
