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
    }
}
