using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace PeldaRia.Utils
{
    /// <summary>
    /// Gzip compression of UTF-8 text, as raw bytes or as a Base64 string.
    /// </summary>
    public static class EncoderUtils
    {
        public static byte[] ToGzipBytes(string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            using (var output = new MemoryStream())
            {
                // The gzip stream must be closed before the buffer is read, so its footer is written.
                using (var gzip = new GZipStream(output, CompressionMode.Compress))
                    gzip.Write(bytes, 0, bytes.Length);
                return output.ToArray();
            }
        }

        public static string UncompressGzipToString(byte[] data)
        {
            using (var input = new MemoryStream(data))
            using (var gzip = new GZipStream(input, CompressionMode.Decompress))
            using (var reader = new StreamReader(gzip, Encoding.UTF8))
                return reader.ReadToEnd();
        }

        public static string ToBase64GzipString(string text)
        {
            return Convert.ToBase64String(ToGzipBytes(text));
        }

        public static string FromBase64GzipString(string base64)
        {
            return UncompressGzipToString(Convert.FromBase64String(base64));
        }
    }
}
