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
            public static T[] GetValues()
        {
            return (T[])Enum.GetValues(typeof(T));
        }

        /// <summary>
        /// Reads a defined member from its name (or, when acceptNumbers, its number written as
        /// text) or from its numeric value; false for anything else, result then default.
        /// </summary>
        public static bool TryConvert(object value, out T result, bool ignoreCase = false, bool acceptNumbers = true)
        {
            result = default;
            if (value == null)
            {
                return false;
            }

            if (value is string name)
            {
                if (!acceptNumbers && name.Trim().Length > 0 && (char.IsDigit(name.Trim()[0]) || name.Trim()[0] == '-'))
                {
                    return false;
                }

                if (Enum.TryParse(name, ignoreCase, out T parsed) && Enum.IsDefined(typeof(T), parsed))
                {
                    result = parsed;
                    return true;
                }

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
        /// The member value names, or defaultValue when it names none. A null value gives
        /// defaultValue when useDefaultWhenNull, else throws.
        /// </summary>
        public static T Convert(object value, T defaultValue, bool caseInsensitive = false, bool useDefaultWhenNull = false)
        {
            if (value == null)
            {
                if (useDefaultWhenNull)
                {
                    return defaultValue;
                }

                throw new ArgumentNullException(nameof(value));
            }

            return TryConvert(value, out T result, caseInsensitive) ? result : defaultValue;
        }
    }
}
