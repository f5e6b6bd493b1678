using System;
using System.Security.Cryptography;
using System.Text;

namespace Sydenor.Backend.Utils.IO
{
    /// <summary>
    /// A short check hash of a text (MD5 of its UTF-8 bytes, 32 lower-case hex characters, the
    /// length StorageManager expects), stored beside the text to find files that were cut or changed.
    /// </summary>
    public static class SimpleHasher
    {
        public static string HashUtf8(string text)
        {
            using var md5 = MD5.Create();
            var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
            var sb = new StringBuilder(hash.Length * 2);
            foreach (var b in hash)
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }

        public static bool CheckHashUtf8(string text, string hash)
        {
            return string.Equals(HashUtf8(text), hash?.Trim(), StringComparison.OrdinalIgnoreCase);
        }
    }
}
