/*
 * Remembers, for each peripheral address, the last payload seen per service UUID. AddOrUpdate
 * overwrites an earlier payload for the same address and UUID, and TryGet returns a copy of one
 * address's map.
 */
using System;
using System.Collections.Generic;

namespace Sydenor.Backend.Device.Ble
{
    /// <summary>
    /// Caches the most recent advertisement service-data payloads seen for each
    /// peripheral address, keyed by service UUID.
    /// </summary>
    public sealed class BleServiceDataCache
    {
        private readonly Dictionary<string, Dictionary<Guid, byte[]>> cache =
            new Dictionary<string, Dictionary<Guid, byte[]>>();

        public void AddOrUpdate(string address, Guid uuid, byte[] payload)
        {
            if (string.IsNullOrEmpty(address))
            {
                // Null or empty addresses are ignored silently and never cached.
                return;
            }

            if (!cache.TryGetValue(address, out var perUuid))
            {
                perUuid = new Dictionary<Guid, byte[]>();
                cache[address] = perUuid;
            }

            // The array is stored by reference, not copied.
            perUuid[uuid] = payload;
        }

        public Dictionary<Guid, byte[]> TryGet(string address)
        {
            if (string.IsNullOrEmpty(address) ||
                !cache.TryGetValue(address, out var perUuid) ||
                perUuid.Count <= 0)
            {
                return null;
            }

            // A new dictionary is returned so callers cannot alter the cached map, but the byte
            // arrays inside are still shared with the cache.
            return new Dictionary<Guid, byte[]>(perUuid);
        }
    }
}
