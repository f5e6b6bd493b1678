using System;
using System.Collections.Generic;

// ReSharper disable once CheckNamespace
namespace Sydenor.Backend.Common.Extensions
{
    public static class IEnumerableExtensions
    {
        /// <summary>
        ///     Calculates the weighted average of a sequence with given value and weight selectors.
        /// </summary>
        /// <typeparam name="T">Type of the items of the sequence to calculate mean of.</typeparam>
        /// <param name="enumerable">Sequence of numeric <see cref="T"/> items to calculate the average of.</param>
        /// <param name="value">
        ///     Function that extracts value of <see cref="float"/> type from enumerated items. 
        /// </param>
        /// <param name="weight">
        ///     Function that extracts weight of <see cref="float"/> type from enumerated items. 
        /// </param>
        /// <returns>
        ///     Weighted mean of the sequence computed as the sum of all the extracted values multiplied by the extracted weights
        ///     divided by the sum of weights.
        /// </returns>
        /// <exception cref="DivideByZeroException">Exception is thrown if the sum of weights is zero.</exception>
        public static float WeightedAverage<T>(this IEnumerable<T> enumerable, Func<T, float> value, Func<T, float> weight)
        {
            float valueSum = 0,
                  weightSum = 0;

            // The sequence is enumerated once, but the weight selector runs twice per item.
            foreach (var item in enumerable)
            {
                // Values 10 and 20 with weights 1 and 3 give (10 + 60) / 4 = 17.5.
                valueSum  += value(item)*weight(item);
                weightSum += weight(item);
            }

            // An empty sequence also sums to zero and throws. The comparison is exact, so weights
            // that cancel out, such as 1 and -1, throw as well.
            if (weightSum == 0)
                throw new DivideByZeroException($"Weighted average of {enumerable} cannot be computed, sum of weights is zero.");

            return valueSum/weightSum;
        }

        /// <summary>
        /// Returns 0 for empty or zero-weight input, which looks the same as a real average of 0.
        /// </summary>
        public static float WeightedAverageOrDefault<T>(this IEnumerable<T> enumerable, Func<T, float> value, Func<T, float> weight)
        {
            try
            {
                return WeightedAverage(enumerable, value, weight);
            }
            catch (DivideByZeroException)
            {
                return 0f;
            }
        }
    }
}
