/*
 * A mutable bag with no checks: every field is set by the caller, and one left unset keeps its
 * default, such as null for the key and ETag, zero Size and TimeSpan.Zero for both times.
 */
using System;

namespace Sydenor.Backend.Cache.Model
{
    /// <summary>
    /// The fields a new cache item starts with.
    /// </summary>
    public class SydenorCacheItemSettings<K> where K : ISydenorCacheKey
    {
        public K Id { get; set; }

        public string LocalStoreId { get; set; }

        public DateTimeOffset CreatedAt { get; set; }

        public DateTimeOffset LastUpdated { get; set; }

        public DateTimeOffset LastUsed { get; set; }

        public long Size { get; set; }

        public TimeSpan LifeTime { get; set; }

        public TimeSpan ValidityTime { get; set; }

        public string ETag { get; set; }

        public bool IsInvalidated { get; set; }
    }
}
