using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace SelfServiceMonitor.Infrastructure.PosLogService
{
    /// <summary>
    /// Decompresses gzip data and decodes the result as text.
    /// </summary>
    public static class KasseCompress
    {
        public static string Gunzip(byte[] compressedArray) // The compressed data as byte array
        {
            // Throws if the input is not valid gzip data.
            MemoryStream inputStream = new MemoryStream(compressedArray); // First of all: we convert the compressed data (compressedStream) in a MemoryStream
            GZipStream zippedStream = new GZipStream(inputStream, CompressionMode.Decompress, false); // We create a new GZipStream where the decompression will be made. The false value closes the underlying stream together with the GZipStream
            int blocksize = 65536; // The size of the chunk of data analyzed at each iteration. (experiment with these values if you like)
            byte[] byteStreamUncompressed = RetrieveBytesFromStream(zippedStream, blocksize);
            zippedStream.Close(); // We close the GZipStream
            inputStream.Close(); // We close the Memory Stream
            return ToString(byteStreamUncompressed); // Output the uncompressed data
        }

        private static byte[] RetrieveBytesFromStream(Stream stream, int blocksize)
        {
            // The buffer grows by one block each pass, and the bytes read so far are copied into
            // the new array each time.
            byte[] LargeByte = new byte[0];
            int totalBytesRead = 0;
            while (true)
            {
                byte[] Temp = (byte[])LargeByte.Clone(); // We put the datas in a temp variable
                LargeByte = new byte[totalBytesRead + blocksize]; // We create a new bigger array of bytes
                Temp.CopyTo(LargeByte, 0); // We re-put our temp datas in the LargeByte array

                // We analyze the data blocksize by blocksize. Then we write them in LargeByte
                int currentBytesRead = stream.Read(LargeByte, totalBytesRead, blocksize); // We retrieve a blocksize from the zipped input.
                // We read a blocksize
                if (currentBytesRead == 0)
                    break; // When the last block is empty, we have analyzed all zipped input
                totalBytesRead += currentBytesRead;
            }
            // The buffer has unused space past the last read, so it is trimmed to exactly the
            // bytes read.
            byte[] byteStreamUncompressed = (byte[])LargeByte.Clone(); // We put the datas in a temp variable
            LargeByte = new byte[totalBytesRead]; // We create an array of the exact size
            Array.Copy(byteStreamUncompressed, LargeByte, totalBytesRead); // We re-put our temp datas in the LargeByte array
            return LargeByte;
        }

        /// <summary>
        /// Text with a UTF-16 little-endian byte order mark is decoded as UTF-16 with the mark
        /// removed. Any other text uses the platform default encoding.
        /// </summary>
        private static string ToString(byte[] data)
        {
            var preamble = Encoding.Unicode.GetPreamble();
            // Data shorter than the mark cannot start with it and skips the check.
            if (data.Length >= preamble.Length)
            {
                var hasPreamble = true;
                for (var i=0;i<preamble.Length;i++)
                    if (preamble[i] != data[i])
                    {
                        hasPreamble = false;
                        break;
                    }
                if (hasPreamble)
                    return Encoding.Unicode.GetString(data, preamble.Length, data.Length - preamble.Length);
            }
            return Encoding.Default.GetString(data, 0, data.Length);
        }
    }
}
