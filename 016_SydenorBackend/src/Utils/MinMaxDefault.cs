/*
 * Holds an inclusive range with a fallback value and replaces any value outside the range with
 * that fallback.
 */
using System;

namespace Sydenor.Backend.Utils
{
	public class MinMaxDefault<T> where T : IComparable<T>
	{
		public readonly T Min;
		public readonly T Max;
		public readonly T Default;

		public MinMaxDefault(T min, T max, T def)
		{
			Min = min;
			Max = max;
			Default = def;
		}

		public bool IsValid(T value)
		{
			return value.CompareTo(Min) >= 0 && value.CompareTo(Max) <= 0;
		}

		public T GetValidOrDefault(T value)
		{
			if (!IsValid(value))
			{
				return Default;
			}

			return value;
		}
	}
}
