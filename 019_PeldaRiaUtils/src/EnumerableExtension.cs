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
        /// The first element with the smallest key; throws on an empty sequence.
        /// </summary>
        public static TSource MinBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            return ExtremeBy(source, keySelector, c => c < 0);
        }

        /// <summary>
        /// The first element with the largest key; throws on an empty sequence.
        /// </summary>
        public static TSource MaxBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            return ExtremeBy(source, keySelector, c => c > 0);
        }

        private static TSource ExtremeBy<TSource, TKey>(IEnumerable<TSource> source, Func<TSource, TKey> keySelector, Func<int, bool> better)
        {
            var comparer = Comparer<TKey>.Default;
            using var e = source.GetEnumerator();
            if (!e.MoveNext())
            {
                throw new InvalidOperationException("Sequence contains no elements");
            }

            var best = e.Current;
            var bestKey = keySelector(best);
            while (e.MoveNext())
            {
                var key = keySelector(e.Current);
                if (better(comparer.Compare(key, bestKey)))
                {
                    best = e.Current;
                    bestKey = key;
                }
            }

            return best;
        }
    }
}
