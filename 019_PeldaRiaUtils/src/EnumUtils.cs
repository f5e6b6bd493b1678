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

        /// <summary>
        /// Sets result to the named member that the value (a member's name, or a number) stands
        /// for; false, and result unchanged, when it names none.
        /// </summary>
        public static bool TryConvert(object value, ref T result)
        {
            if (value is string name)
            {
                if (Enum.TryParse(name, out T parsed) && Enum.IsDefined(typeof(T), parsed))
                {
                    result = parsed;
                    return true;
                }

                return false;
            }

            if (value == null)
            {
                return false;
            }

            var converted = (T)Enum.ToObject(typeof(T), value);
            if (!Enum.IsDefined(typeof(T), converted))
            {
                return false;
            }

            result = converted;
            return true;
        }

        /// <summary>
        /// Every member of the enum, in the order of their values.
        /// </summary>
        public static T[] GetValues()
        {
            return (T[])Enum.GetValues(typeof(T));
        }
    }
}
