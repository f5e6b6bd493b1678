using System.Collections.Generic;
using System.Linq;

// ReSharper disable once CheckNamespace
namespace Sydenor.Backend.Common.Extensions
{
    public static class ReadOnlyListExtensions
    {
        /// <summary>
        /// Returns a list, that represents the same collection as given one.
        /// If the given list is of the required type, returns it as is without any additional allocation.
        /// In any other case does additional allocation and returns a list containing items of given collection.
        /// </summary>
        /// <typeparam name="T">Type of the items of the collection.</typeparam>
        /// <param name="readonlyList">Collection to return as a list.</param>
        /// <returns>
        /// A list of given type.
        /// </returns>
        public static List<T> ToListIfNeeded<T>(this IReadOnlyList<T> readonlyList)
        {
            // A List<T> input is returned as the same instance, so changing the result changes the
            // caller's list. A null input throws from ToList.
            return readonlyList as List<T> ?? readonlyList.ToList();
        }
    }
}
