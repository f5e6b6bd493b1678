using System;
using Sydenor.Backend.Logging.Metrics;
using Sydenor.Backend.Logging.Metrics.Common;

namespace Sydenor.Backend.Cache.Model
{
    /// <summary>
    /// A change of the cache, queued to its resolver. Id names the item for item changes; Predicate
    /// selects the keys for InvalidateMatchingItems.
    /// </summary>
    internal class CacheManipulation<K> where K : ISydenorCacheKey
    {
        public CacheManipulation(CacheManipulationType type, IIntervalDurationLogScope durationMetrics, K id = default, Func<K, bool> predicate = null)
        {
            Type = type;
            DurationMetrics = durationMetrics ?? new OffIntervalDurationLogScope();
            Id = id;
            Predicate = predicate;
        }

        public CacheManipulationType Type { get; }

        public K Id { get; }

        public Func<K, bool> Predicate { get; }

        public IIntervalDurationLogScope DurationMetrics { get; }

        public override string ToString() => $"{Type}: {Id}";
    }
}
