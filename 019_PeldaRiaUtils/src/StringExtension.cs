using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace PeldaRia.Utils
{
    public static class StringExtension
    {
        /// <summary>
        /// At most the first maxLength characters; null stays null.
        /// </summary>
        public static string SubstringMax(this string value, int maxLength)
        {
            if (value == null || value.Length <= maxLength)
            {
                return value;
            }

            return value.Substring(0, maxLength);
        }

        /// <summary>
        /// Null for an empty text; any other text (null included) as it is.
        /// </summary>
        public static string EmptyToNull(this string value)
        {
            return string.IsNullOrEmpty(value) ? null : value;
        }

        /// <summary>
        /// Decodes Base64 text that holds gzip-compressed UTF-8 text.
        /// </summary>
        public static string FromBase64GzipString(this string value)
        {
            var compressed = Convert.FromBase64String(value);
            using var input = new MemoryStream(compressed);
            using var gzip = new GZipStream(input, CompressionMode.Decompress);
            using var reader = new StreamReader(gzip, Encoding.UTF8);
            return reader.ReadToEnd();
        }
    }
}
