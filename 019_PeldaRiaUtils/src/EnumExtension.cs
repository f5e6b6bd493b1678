using System;

namespace PeldaRia.Utils
{
    public static class EnumExtension
    {
        /// <summary>
        /// Whether every bit of flag is set in value, e.g. 0b101 has 0b100 but not 0b110.
        /// </summary>
        public static bool Has<T>(this T value, T flag) where T : struct, Enum
        {
            long bits = Convert.ToInt64(flag);
            return (Convert.ToInt64(value) & bits) == bits;
        }
    }
}
