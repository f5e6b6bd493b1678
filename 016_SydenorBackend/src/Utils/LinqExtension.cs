using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Sydenor.Backend.Utils
{
	/// <summary>
	/// Utility methods for IEnumerable and dictionaries.
	/// </summary>
	public static class LinqExtension
	{
		/// <summary>
		/// Yields items of source whose key is absent from other; because every yielded key is
		/// added to the set, repeated keys in source are yielded only once.
		/// </summary>
		public static IEnumerable<TSource> ExceptBy<TSource, TKey>(this IEnumerable<TSource> source, IEnumerable<TSource> other, Func<TSource, TKey> keySelector)
		{
			var set = new HashSet<TKey>(other.Select(keySelector));
			foreach (var item in source)
			{
				var key = keySelector(item);
				if (set.Add(key))
				{
					yield return item;
				}
			}
		}

		/// <summary>
		/// Calculate hash-code of all items in given enumerable
		/// </summary>
		/// <returns>Hashcode of the sequence</returns>
		/// <param name="flags">Sequenece of flags to be processed</param>
		/// <typeparam name="T">Type of IEnumerable</typeparam>
		public static int GetEnumerableHashCode<T>(this IEnumerable<T> flags)
		{
			if (flags == null) return 0;
			int startValue = 377;
			int mixer = 397;
			// Seed 377 with multiplier 397; the result depends on element order, a null element
			// throws, and an empty sequence returns 377.
			return flags.Aggregate(startValue, (current, item) => mixer * current ^ item.GetHashCode());
		}

		/// <summary>
		/// Determines whether two sequences are equal
		/// </summary>
		/// <returns><c>true</c>, if sequences are equal otherwise <c>false</c>.</returns>
		/// <param name="first">First list.</param>
		/// <param name="second">Second list</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static bool NullableSequenceEqual<T>(this IEnumerable<T> first, IEnumerable<T> second)
		{
			if (first == null && second == null)
			{
				return true;
			}

			if (first == null || second == null)
			{
				return false;
			}

			return first.SequenceEqual(second);
		}
	}
}
