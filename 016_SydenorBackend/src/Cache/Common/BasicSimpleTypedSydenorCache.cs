using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Sydenor.Backend.Cache.Common
{
    /// <summary>
    /// Thread-safe in-memory map of values by id, with no expiry.
    /// </summary>
    public class BasicSimpleTypedSydenorCache<T> : ISimpleTypedSydenorCache<T>
    {
        private readonly ConcurrentDictionary<string, T> items = new ConcurrentDictionary<string, T>();

        /// <summary>
        /// default(T) for an unknown or null id.
        /// </summary>
        public T Get(string id)
        {
            return id != null && items.TryGetValue(id, out var value) ? value : default;
        }

        /// <summary>
        /// True when the value was added or differs from the one stored.
        /// </summary>
        public bool AddOrUpdate(string id, T newValue)
        {
            var changed = true;
            items.AddOrUpdate(id, newValue, (_, old) =>
            {
                changed = !EqualityComparer<T>.Default.Equals(old, newValue);
                return newValue;
            });
            return changed;
        }

        public void Delete(string id)
        {
            if (id != null)
            {
                items.TryRemove(id, out _);
            }
        }

        public int Count => items.Count;
    }
}
