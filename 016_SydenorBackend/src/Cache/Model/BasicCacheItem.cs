using System;

namespace Sydenor.Backend.Cache.Model
{
    /// <summary>
    /// Cache item definition without a value: the stored fields and the typed key.
    /// </summary>
    public class BasicCacheItem<K> : ISydenorCacheItem<K> where K : ISydenorCacheKey
    {
        public BasicCacheItem(SydenorCacheItemSettings<K> settings)
        {
            if (settings == null) throw new ArgumentNullException(nameof(settings));
            Id = settings.Id;
            LocalStoreId = settings.LocalStoreId;
            CreatedAt = settings.CreatedAt;
            LastUpdated = settings.LastUpdated;
            LastUsed = settings.LastUsed;
            Size = settings.Size;
            LifeTime = settings.LifeTime;
            ValidityTime = settings.ValidityTime;
            ETag = settings.ETag;
            IsInvalidated = settings.IsInvalidated;
        }

        /// <summary>
        /// Copies the stored fields of another item under the given key. The invalidation flag is
        /// not copied: the copy stands for a fresh value.
        /// </summary>
        public BasicCacheItem(ISydenorCacheItem item, K id)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));
            Id = id;
            LocalStoreId = item.LocalStoreId;
            CreatedAt = item.CreatedAt;
            LastUpdated = item.LastUpdated;
            LastUsed = item.LastUsed;
            Size = item.Size;
            LifeTime = item.LifeTime;
            ValidityTime = item.ValidityTime;
            ETag = item.ETag;
        }

        public K Id { get; }

        public string SerializationKeyData => Id?.SerializationData;

        public string LocalStoreId { get; set; }

        public DateTimeOffset CreatedAt { get; set; }

        public DateTimeOffset LastUpdated { get; set; }

        public long Size { get; set; }

        public DateTimeOffset LastUsed { get; set; }

        public TimeSpan LifeTime { get; set; }

        public TimeSpan ValidityTime { get; set; }

        public string ETag { get; set; }

        public bool IsInvalidated { get; set; }

        public override string ToString() => $"{GetType().Name}[{Id}]";
    }

    /// <summary>
    /// Cache item with its value.
    /// </summary>
    public class BasicCacheItem<K, T> : BasicCacheItem<K>, ISydenorCacheItem<K, T> where K : ISydenorCacheKey
    {
        private readonly T value;

        public BasicCacheItem(SydenorCacheItemSettings<K> settings, T value) : base(settings)
        {
            this.value = value;
        }

        /// <summary>
        /// Keeps the stored fields of the old item and carries the new value.
        /// </summary>
        public BasicCacheItem(ISydenorCacheItem<K> item, T value) : base(item, item.Id)
        {
            this.value = value;
        }

        public T Get() => value;
    }
}
