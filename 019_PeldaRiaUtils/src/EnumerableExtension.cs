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

        /// <summary>
        /// The first element with the largest key; an empty sequence gives the default value.
        /// </summary>
        public static TSource MaxBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            return PickBy(source, keySelector, 1);
        }

        /// <summary>
        /// The first element with the smallest key; an empty sequence gives the default value.
        /// </summary>
        public static TSource MinBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            return PickBy(source, keySelector, -1);
        }

        private static TSource PickBy<TSource, TKey>(IEnumerable<TSource> source, Func<TSource, TKey> keySelector, int sign)
        {
            var comparer = Comparer<TKey>.Default;
            using var e = source.GetEnumerator();
            if (!e.MoveNext())
            {
                return default;
            }

            var best = e.Current;
            var bestKey = keySelector(best);
            while (e.MoveNext())
            {
                var key = keySelector(e.Current);
                if (comparer.Compare(key, bestKey) * sign > 0)
                {
                    best = e.Current;
                    bestKey = key;
                }
            }

            return best;
        }
    }
}
