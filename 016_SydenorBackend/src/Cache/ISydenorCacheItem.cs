/*
 * Cache item metadata. CreatedAt, LifeTime, ValidityTime and the two identifiers are read-only,
 * while LastUpdated, Size, LastUsed, ETag and the invalidation flag can be set.
 */
using System;

namespace Sydenor.Backend.Cache
{
    public interface ISydenorCacheItem
    {
        string SerializationKeyData { get; }

        string LocalStoreId { get; }

        DateTimeOffset CreatedAt { get; }

        DateTimeOffset LastUpdated { get; set; }

        /// <summary>
        /// Stored as long, like TotalSize in ISydenorCacheMetaDataProvider.
        /// </summary>
        long Size { get; set; }

        DateTimeOffset LastUsed { get; set; }

        TimeSpan LifeTime { get; }

        TimeSpan ValidityTime { get; }

        string ETag { get; set; }

        bool IsInvalidated { get; set; }
    }
}
