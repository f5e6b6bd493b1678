/*
 * Flattens any cache item into a settable copy of its stored fields, keeping the key only as its
 * serialized text. The empty constructor leaves every field at its default for the caller or a
 * serializer to fill. The copying constructor reads each field from the given item once, so later
 * changes to that item are not seen here.
 */
using System;

namespace Sydenor.Backend.Cache.Model
{
    /// <summary>
    /// The stored fields of a cache item without its value, as kept in the metadata index and its
    /// JSON file.
    /// </summary>
    public class SydenorCacheMetaDataItem : ISydenorCacheItem
    {
        public SydenorCacheMetaDataItem()
        {
        }

        public SydenorCacheMetaDataItem(ISydenorCacheItem item)
        {
            // A null item is refused at once, before any field is read.
            if (item == null) throw new ArgumentNullException(nameof(item));
            SerializationKeyData = item.SerializationKeyData;
            LocalStoreId = item.LocalStoreId;
            CreatedAt = item.CreatedAt;
            LastUpdated = item.LastUpdated;
            Size = item.Size;
            LastUsed = item.LastUsed;
            LifeTime = item.LifeTime;
            ValidityTime = item.ValidityTime;
            ETag = item.ETag;
            IsInvalidated = item.IsInvalidated;
        }

        public string SerializationKeyData { get; set; }

        public string LocalStoreId { get; set; }

        public DateTimeOffset CreatedAt { get; set; }

        public DateTimeOffset LastUpdated { get; set; }

        public long Size { get; set; }

        public DateTimeOffset LastUsed { get; set; }

        public TimeSpan LifeTime { get; set; }

        public TimeSpan ValidityTime { get; set; }

        public string ETag { get; set; }

        public bool IsInvalidated { get; set; }

        /// <summary>
        /// Printing the item shows its serialized key, so output names the entry it belongs to.
        /// </summary>
        public override string ToString() => SerializationKeyData;
    }
}
