using System;
using System.Collections.Generic;
using System.Linq;

namespace PeldaRia.Utils
{
    public static class EnumerableExtension
    {
        /// <summary>
        /// True for null or for a sequence without elements (a string counts as its characters).
        /// </summary>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> source)
        {
            return source == null || !source.Any();
        }

        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }

        /// <summary>
        /// Index of the first element equal to the value, or -1.
        /// </summary>
        public static int IndexOf<T>(this IReadOnlyList<T> source, T value)
        {
            var comparer = EqualityComparer<T>.Default;
            for (var i = 0; i < source.Count; i++)
            {
                if (comparer.Equals(source[i], value))
                {
                    return i;
                }
            }

            return -1;
        }
    }
}
