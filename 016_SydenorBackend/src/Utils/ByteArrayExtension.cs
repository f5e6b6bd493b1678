/*
 * Builds a hash from a byte array's contents by adding each byte in order to a HashCode, so arrays
 * with equal contents hash alike.
 */
using System;

namespace Sydenor.Backend.Utils
{
    public static class ByteArrayExtension
    {
        public static int GetContentHashCode(this byte[] data)
        {
            var hash = new HashCode();

            foreach (var d in data)
            {
                hash.Add(d);
            }

            return hash.ToHashCode();
        }
    }
}
