// Stand-in for UnityEngine.Random (the engine): pseudo-random numbers from one shared generator.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random generator = new System.Random();

        // Between 0 and 1, both included.
        public static float value
        {
            get
            {
                lock (generator)
                    return (float)(generator.Next(0, 16777217) / 16777216.0);
            }
        }

        // Between min and max, both included.
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        // From min up to but not including max; min when max is not above it.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive)
                return minInclusive;
            lock (generator)
                return generator.Next(minInclusive, maxExclusive);
        }
    }
}
