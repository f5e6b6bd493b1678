using System;
using System.Collections.Generic;
using System.Linq;

namespace Sydenor.Backend.Utils
{
	/// <summary>
	/// Utility methods for List<T>
	/// </summary>
	public static class ListExtension
	{
		/// <summary>
		/// Only the first matching element is replaced; if nothing matches, the list is unchanged.
		/// </summary>
		public static void ReplaceWhere<T>(this List<T> thiz, T element, Predicate<T> match)
		{
			int index = thiz.FindIndex(a => match(a));

			if (index != -1)
			{
				thiz[index] = element;
			}
		}

		/// <summary>
		/// Removes all elements starting with index <paramref name="from"/> to the end of list.
		/// </summary>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		/// <param name="thiz">Thiz.</param>
		/// <param name="from">From.</param>
		public static void RemoveFrom<T>(this List<T> thiz, int from)
		{
			// from equal to Count removes nothing; from beyond Count or below zero throws.
			thiz.RemoveRange(from, thiz.Count - from);
		}

		public static void MoveToFront<T>(this List<T> thiz, Predicate<T> match)
		{
			var index = thiz.FindIndex(match);
			// Index 0 is already at the front and -1 means no match, so both leave the list
			// untouched.
			if (index > 0)
			{
				var element = thiz[index];
				thiz.RemoveAt(index);
				thiz.Insert(0, element);
			}
		}
	}
}
