// Stand-in for the enumerable helpers of Caliburn.Micro (whose served Core 5.x has another API):
// Apply runs an action on each item in turn.
using System;
using System.Collections.Generic;

namespace Caliburn.Micro
{
    public static class EnumerableExtensions
    {
        public static void Apply<T>(this IEnumerable<T> enumerable, Action<T> action)
        {
            foreach (T item in enumerable)
                action(item);
        }
    }
}
