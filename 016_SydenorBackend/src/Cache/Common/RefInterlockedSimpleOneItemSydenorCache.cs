using System.Collections.Generic;
using System.Threading;

namespace Sydenor.Backend.Cache.Common
{
    /// <summary>
    /// One reference value, read and swapped atomically.
    /// </summary>
    public class RefInterlockedSimpleOneItemSydenorCache<T> : ISimpleOneItemSydenorCache<T> where T : class
    {
        private T value;

        public T Value => Volatile.Read(ref value);

        /// <summary>
        /// True when the stored value changed.
        /// </summary>
        public bool AddOrUpdate(T newValue)
        {
            var old = Interlocked.Exchange(ref value, newValue);
            return !EqualityComparer<T>.Default.Equals(old, newValue);
        }
    }
}
