using System.Threading;

namespace Sydenor.Backend.Cache.Common
{
    /// <summary>
    /// One int value, read and swapped atomically.
    /// </summary>
    public class IntInterlockedSimpleOneItemSydenorCache : ISimpleOneItemSydenorCache<int>
    {
        private int value;

        public int Value => Volatile.Read(ref value);

        /// <summary>
        /// True when the stored value changed.
        /// </summary>
        public bool AddOrUpdate(int newValue)
        {
            return Interlocked.Exchange(ref value, newValue) != newValue;
        }
    }
}
