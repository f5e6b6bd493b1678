using System;

namespace PeldaRia.Utils
{
    public static class RandomExtensions
    {
        /// <summary>
        /// A uniformly drawn value from min (inclusive) up to max (exclusive).
        /// </summary>
        public static double NextDouble(this Random random, double min, double max)
        {
            return min + random.NextDouble() * (max - min);
        }
    }
}
