/*
 * Defines the internal kinds of cache jobs and metadata jobs, plus CacheItemQuery, an immutable
 * read request. The private constructor makes the two static factories the only way to create a
 * query: a plain Get or a ForceRefreshedGet. ToString prints the type and id, so a Get for id "x"
 * shows "Get: x".
 */
using System.Threading.Tasks;

namespace Sydenor.Backend.Cache.Model
{
	internal enum CacheItemQueryType
	{
		Get,
		ForceRefreshedGet
	}

	internal enum CacheJobType
	{
		Query,
		Manipulation
	}

	internal enum CacheManipulationType
	{
		DeleteItem,
		CleanUnused,
		CheckAndClearOverSize,
		DeleteAll,
		InvalidateAll,
		InvalidateItem,
		InvalidateMatchingItems,
		AddOrUpdateItem
	}

	internal enum CacheMetaDataJobType
	{
		AddOrUpdate,
		Delete,
		DeleteItemsAndInvalidateOthers,
		QueryItem,
		Invalidate
	}
	
	
	internal interface ICacheMetaDataJob
	{
		CacheMetaDataJobType Type { get; }
		Task CommonCompletionSourceTask { get; }
	}
}

namespace Sydenor.Backend.Cache.Model
{
	/// <summary>
	/// A read of one item, queued to the cache's resolver; the metric scope times it.
	/// </summary>
	internal class CacheItemQuery<K> where K : ISydenorCacheKey
	{
		private CacheItemQuery(CacheItemQueryType type, K id, Sydenor.Backend.Logging.Metrics.IIntervalDurationLogScope metricScope)
		{
			Type = type;
			Id = id;
			// A null scope is replaced by an OffIntervalDurationLogScope, so MetricScope is never
			// null and callers can time without a null check.
			MetricScope = metricScope ?? new Sydenor.Backend.Logging.Metrics.Common.OffIntervalDurationLogScope();
		}

		public CacheItemQueryType Type { get; }

		public K Id { get; }

		public Sydenor.Backend.Logging.Metrics.IIntervalDurationLogScope MetricScope { get; }

		/// <summary>
		/// Factory for a plain read; ForceRefreshedGetQuery below differs only in its type.
		/// </summary>
		public static CacheItemQuery<K> GetQuery(K id, Sydenor.Backend.Logging.Metrics.IIntervalDurationLogScope metricScope)
			=> new CacheItemQuery<K>(CacheItemQueryType.Get, id, metricScope);

		public static CacheItemQuery<K> ForceRefreshedGetQuery(K id, Sydenor.Backend.Logging.Metrics.IIntervalDurationLogScope metricScope)
			=> new CacheItemQuery<K>(CacheItemQueryType.ForceRefreshedGet, id, metricScope);

		public override string ToString() => $"{Type}: {Id}";
	}
}
