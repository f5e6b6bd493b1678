/*
 * Reads list tails and predecessors by position, throwing for a null list.
 */
using System;
using System.Collections.Generic;


namespace Sydenor.Backend.Utils
{
	public class ListUtils
	{
		public static T[] GetLast<T>(List<T> list, int n)
		{
			if (list == null)
			{
				throw new ArgumentNullException(nameof(list));
			}

			if (n < 0)
			{
				throw new ArgumentOutOfRangeException(nameof(n), $"{nameof(n)} must be 0 or greater");
			}

			if (n >= list.Count)
			{
				return list.ToArray();
			}

			// For a five-item list and n = 2 the copy starts at index 3.
			T[] result = new T[n];

			int startIndex = list.Count - n;
			for (int i = 0; i < n; i++)
			{
				result[i] = list[startIndex + i];
			}

			return result;
		}

		public static T GetPrevious<T>(List<T> list, int index)
		{
			if (list == null)
			{
				throw new ArgumentNullException(nameof(list));
			}

			// Index must be 1 to Count; index equal to Count returns the last element, anything
			// else gives default.
			if (index < 1 || index > list.Count)
			{
				return default;
			}

			return list[index - 1];
		}
	}
}
