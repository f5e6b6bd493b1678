using System;

namespace PeldaRia.Utils
{
    /// <summary>
    /// Typed helpers over <see cref="Enum"/> for one enum type.
    /// </summary>
    public static class EnumUtils<T> where T : struct, Enum
    {
        /// <summary>
        /// True when the value is one of the enum's named members, e.g. false for a number that
        /// arrived from native code and matches none of them.
        /// </summary>
        public static bool IsDefined(T value)
        {
            return Enum.IsDefined(typeof(T), value);
        }
    }
}
