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
    

        /// <summary>
        /// Whether every character may stand in an XML document (no control characters such as
        /// \u0001, no lone surrogates); null counts as valid.
        /// </summary>
        public static bool IsValidXmlString(this string value)
        {
            if (value == null)
            {
                return true;
            }

            for (int i = 0; i < value.Length; i++)
            {
                if (System.Xml.XmlConvert.IsXmlChar(value[i]))
                {
                    continue;
                }

                if (i + 1 < value.Length && System.Xml.XmlConvert.IsXmlSurrogatePair(value[i + 1], value[i]))
                {
                    i++;
                    continue;
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// The string without the characters that may not stand in an XML document; null stays null.
        /// </summary>
        public static string RemoveInvalidXmlCharacters(this string value)
        {
            if (value == null)
            {
                return null;
            }

            var builder = new System.Text.StringBuilder(value.Length);
            for (int i = 0; i < value.Length; i++)
            {
                if (System.Xml.XmlConvert.IsXmlChar(value[i]))
                {
                    builder.Append(value[i]);
                }
                else if (i + 1 < value.Length && System.Xml.XmlConvert.IsXmlSurrogatePair(value[i + 1], value[i]))
                {
                    builder.Append(value[i]).Append(value[i + 1]);
                    i++;
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// The path with both kinds of directory separator turned into this platform's separator.
        /// </summary>
        public static string ReplaceDirSeparator(this string path)
        {
            return path.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
        }
    }
}
