using System.Text;

namespace PeldaRia.Utils
{
    public static class ByteArrayExtension
    {
        /// <summary>
        /// Upper-case hex of every byte in order, without separators: { 0x0A, 0xFF } gives "0AFF".
        /// </summary>
        public static string ToHexString(this byte[] data)
        {
            var builder = new StringBuilder(data.Length * 2);
            foreach (byte b in data)
            {
                builder.Append(b.ToString("X2"));
            }
            return builder.ToString();
        }
    }
}
