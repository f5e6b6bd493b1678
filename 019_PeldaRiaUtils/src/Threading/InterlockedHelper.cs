/*
 * Atomic reads and writes of shared fields through Interlocked.
 */
using System.Threading;

namespace PeldaRia.Utils.Threading
{
    public static class InterlockedHelper
    {
        public static int Read(ref int location)
        {
            // Swapping 0 for 0 never changes the value but returns it under a full fence, giving
            // an atomic read.
            return Interlocked.CompareExchange(ref location, 0, 0);
        }

        public static T Read<T>(ref T location)
            where T : class
        {
            return Interlocked.CompareExchange(ref location, null, null);
        }

        public static int Set(ref int location, int value)
        {
            // Returns the previous value.
            return Interlocked.Exchange(ref location, value);
        }
    }
}
