/*
 * Provides a keyed cache front end that hands every operation to a single
 * BasicCacheItemSyncResolver, built in the constructor from the item provider, metadata provider,
 * cancellation token provider and clock. Most public methods open a duration scope tagged with the
 * cache name and pass it inside the request, so the resolver receives the same scope. Reads are
 * sent as queries and the returned cache item is unwrapped with Get(). Writes, deletes,
 * invalidations and clean-ups are sent as manipulations through ManipulateCacheAsync. Optional
 * Debug-level traces record the key and the managed thread id.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Sydenor.Backend.Cache.Model;
using Sydenor.Backend.Common.Cancellation;
using Sydenor.Backend.Logging;
using Sydenor.Backend.Logging.Metrics;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Utils.DateTimeHelper;
using PeldaRia.Logging;
using PeldaRia.Utils.Threading;

namespace Sydenor.Backend.Cache
{
    /// <summary>
    /// K must implement ISydenorCacheKey, while T has no constraint, so the synchronous Get can
    /// yield null or a zero value when no item is found.
    /// </summary>
    public class BasicSydenorAppCache<K, T> : ISydenorCache<K, T> where K : ISydenorCacheKey
    {
        /// <summary>
        /// Read again on every access rather than cached, and true only when both the logger's
        /// debug level and the DebugCaching setting are on.
        /// </summary>
        private static bool Debug => 
            Log.IsDebugEnabled && AppConfig.Debug.DebugCaching;
        
        /// <summary>
        /// Holds all the cache state. This class keeps no items of its own and only forwards
        /// requests here.
        /// </summary>
        private readonly ICacheItemSyncResolver<K, T> resolver;
        
        private readonly IMetricManager metricManager;
        private readonly SydenorCacheSetup setup;
        private readonly ICurrentDateTimeProvider currentDateTimeProvider;
        private static readonly ILogger Log = SydenorLogger.GetLogger(); 
        
        public BasicSydenorAppCache(
            SydenorCacheSetup setup, 
            ISydenorCacheItemProvider<K, T> itemProvider, 
            ISydenorCacheMetaDataProvider metaDataProvider,
            ICancellationTokenProvider cancellationTokenProvider,
            ICurrentDateTimeProvider currentDateTimeProvider, 
            IMetricManager metricManager)
        {
            // The resolver is created here rather than injected, so each cache instance has its
            // own resolver and reaches the item and metadata providers only through it.
            resolver = new BasicCacheItemSyncResolver<K, T>(setup, itemProvider, metaDataProvider, cancellationTokenProvider, currentDateTimeProvider);
            this.metricManager = metricManager;
            this.currentDateTimeProvider = currentDateTimeProvider;
            this.setup = setup;
        }

        public int Count => resolver.Count;
        
        public async Task<T> GetAsync(K id, CancellationToken ct = default)
        {
            if (Debug)
                Log.Debug("Try to get item with id: {Id} | ThreadId: {ThreadId}", id, System.Threading.Thread.CurrentThread.ManagedThreadId);
            
            // The using declaration disposes the scope when the method exits, including when an
            // exception is rethrown. The same scope object also travels inside the query.
            using var durationScope = metricManager.CreateIntervalDurationScope(Log.ForInfoEvent().Message("SydenorCache | GetAsync: {Id}", id), nameof(GetAsync))
                .WithSetup(setup);
            ISydenorCacheItem<K, T> result;
            try
            {
                // ConfigureAwait(false) lets the continuation run on any thread, so the thread id
                // in the closing debug log can differ from the one logged at entry.
                result = await resolver.QueryAsync(CacheItemQuery<K>.GetQuery(id, durationScope), ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // Any failure other than cancellation removes the entry for this id before the
                // exception is rethrown; a cancellation leaves the entry as it is. If the delete
                // itself throws, that exception propagates in place of the original one.
                if (e is not OperationCanceledException)
                    await resolver.ManipulateCacheAsync(new CacheManipulation<K>(CacheManipulationType.DeleteItem, durationScope, id), ct);
                // A bare throw keeps the original stack trace.
                throw;
            }

            if (Debug)
                Log.Debug("Got item with id: {Id} | ThreadId: {ThreadId}", id, System.Threading.Thread.CurrentThread.ManagedThreadId);
            
            // Even after the query has completed, a cancellation requested in the meantime yields
            // OperationCanceledException instead of a value.
            ct.ThrowIfCancellationRequested();
            // The item returned by QueryAsync is unwrapped directly; only the synchronous path
            // below handles a null item.
            return result.Get();
            
        }

        public T Get(K id)
        {
            // A null item becomes default(T), for example null for a reference type or 0 for int,
            // so a caller cannot tell a missing entry from a stored default value.
            var result = GetCacheItem(id);
            return result == null ? default : result.Get();
        }

        public ISydenorCacheItem<K, T> GetCacheItem(K id)
        {
            if (Debug)
                Log.Debug("Try to instant get item with id: {Id} | ThreadId: {ThreadId}", id, System.Threading.Thread.CurrentThread.ManagedThreadId);
            
            using var durationScope = metricManager.CreateDurationMetricScope(Log.ForInfoEvent().Message("SydenorCache | Get: {Id}", id), nameof(GetCacheItem))
                .WithSetup(setup); 
            // GetInstantly is synchronous and takes only the id, so unlike the async paths it
            // receives neither the metric scope nor a cancellation token.
            var result = resolver.GetInstantly(id);
            

            if (Debug)
                Log.Debug("The end of instant get item with id: {Id} | ThreadId: {ThreadId}", id, System.Threading.Thread.CurrentThread.ManagedThreadId);
            
            return result == null ? null : result;
        }

        public async Task<T> GetForceRefreshAsync(K id, CancellationToken ct = default)
        {
            using var durationScope = metricManager.CreateIntervalDurationScope(Log.ForInfoEvent().Message("SydenorCache | GetForceRefresh: {Id}", id), nameof(GetForceRefreshAsync))
                .WithSetup(setup); 
            // The query is marked as a forced refresh. Unlike GetAsync, a failure here propagates
            // without deleting the entry.
            var result = await resolver.QueryAsync(CacheItemQuery<K>.ForceRefreshedGetQuery(id, durationScope), ct).ConfigureAwait(false);
            ct.ThrowIfCancellationRequested();
            return result.Get();
        }

        public async Task DeleteItemAsync(K id, CancellationToken ct = default)
        {
            if (Debug)
                Log.Debug("Try to delete item by id: {Id} | ThreadId: {ThreadId}", id, System.Threading.Thread.CurrentThread.ManagedThreadId);
            
            using var durationScope = metricManager.CreateIntervalDurationScope(Log.ForInfoEvent().Message("SydenorCache | DeleteItem: {Id}", id), nameof(DeleteItemAsync))
                .WithSetup(setup); 
            await resolver.ManipulateCacheAsync(new CacheManipulation<K>(CacheManipulationType.DeleteItem, durationScope, id), ct).ConfigureAwait(false);
            
            if (Debug)
                Log.Debug("Item with id: {Id} was deleted | ThreadId: {ThreadId}", id, System.Threading.Thread.CurrentThread.ManagedThreadId);
        }

        public async Task DeleteAllAsync(CancellationToken ct = default)
        {
            if (Debug)
                Log.Debug("Try to delete all items | ThreadId: {ThreadId}", System.Threading.Thread.CurrentThread.ManagedThreadId);
            
            using var durationScope = metricManager.CreateIntervalDurationScope(Log.ForInfoEvent().Message("SydenorCache | DeleteAll"), nameof(DeleteAllAsync))
                .WithSetup(setup); ;
            await resolver.ManipulateCacheAsync(new CacheManipulation<K>(CacheManipulationType.DeleteAll, durationScope), ct).ConfigureAwait(false);
            
            if (Debug)
                Log.Debug("All items were deleted | ThreadId: {ThreadId}", System.Threading.Thread.CurrentThread.ManagedThreadId);
        }

        public async Task InvalidateAllAsync(CancellationToken ct = default)
        {
            if (Debug)
                Log.Debug("Try to invalidate all items | ThreadId: {ThreadId}", System.Threading.Thread.CurrentThread.ManagedThreadId);
            
            using var durationScope = metricManager.CreateIntervalDurationScope(Log.ForInfoEvent().Message("SydenorCache | InvalidateAll"), nameof(InvalidateAllAsync))
                .WithSetup(setup);
            await resolver.ManipulateCacheAsync(new CacheManipulation<K>(CacheManipulationType.InvalidateAll, durationScope), ct).ConfigureAwait(false);
            
            if (Debug)
                Log.Debug("All items were invalidate | ThreadId: {ThreadId}", System.Threading.Thread.CurrentThread.ManagedThreadId);
        }

        public async Task InvalidateAsync(K id, CancellationToken ct = default)
        {
            if (Debug)
                Log.Debug("Try to invalidate item id: {Id} | ThreadId: {ThreadId}", id, System.Threading.Thread.CurrentThread.ManagedThreadId);
            
            using var durationScope = metricManager.CreateIntervalDurationScope(Log.ForInfoEvent().Message("SydenorCache | Invalidate: {Id}", id), nameof(InvalidateAsync))
                .WithSetup(setup);
            await resolver.ManipulateCacheAsync(new CacheManipulation<K>(CacheManipulationType.InvalidateItem, durationScope, id), ct).ConfigureAwait(false);
            
            if (Debug)
                Log.Debug("Item was id: {Id} invalidated | ThreadId: {ThreadId}", id, System.Threading.Thread.CurrentThread.ManagedThreadId);
        }

        public async Task InvalidateWhereAsync(Func<K, bool> predicate, CancellationToken ct = default)
        {
            // A null predicate is rejected before any scope is opened or the resolver is called.
            if (predicate == null) throw new ArgumentNullException(nameof(predicate));
            
            if (Debug)
                Log.Debug("Try to invalidate matching items | ThreadId: {ThreadId}", System.Threading.Thread.CurrentThread.ManagedThreadId);
            
            using var durationScope = metricManager.CreateIntervalDurationScope(Log.ForInfoEvent().Message("SydenorCache | InvalidateMatching"), nameof(InvalidateWhereAsync))
                .WithSetup(setup);
            // default fills the key slot because the predicate, a function over keys, selects
            // which entries are invalidated.
            await resolver.ManipulateCacheAsync(new CacheManipulation<K>(CacheManipulationType.InvalidateMatchingItems, durationScope, default, predicate), ct).ConfigureAwait(false);
            
            if (Debug)
                Log.Debug("Matching items were invalidated | ThreadId: {ThreadId}", System.Threading.Thread.CurrentThread.ManagedThreadId);
        }

        public async Task<T> AddOrUpdateAsync(K id, T data, CancellationToken ct = default)
        {
            if (Debug)
                Log.Debug("Try to add or update item id: {Id} | ThreadId: {ThreadId}", id, System.Threading.Thread.CurrentThread.ManagedThreadId);
            
            using var durationScope = metricManager.CreateIntervalDurationScope(Log.ForInfoEvent().Message("SydenorCache | AddOrUpdate - data: {Id}", id), nameof(AddOrUpdateAsync))
                .WithSetup(setup);
            // The value is stored as given, and the same reference is returned below without being
            // read back from the cache.
            await resolver.ManipulateCacheAsync(new AddOrUpdateCacheManipulation<K, T>(id, data, durationScope), ct).ConfigureAwait(false);
            if (Debug)
                Log.Debug("Item was added or updated id: {Id} | ThreadId: {ThreadId}", id, System.Threading.Thread.CurrentThread.ManagedThreadId);
            
            return data;
        }

        public async Task<T> AddOrUpdateAsync(K id, Func<T, Task<T>> updateFnc, CancellationToken ct = default)
        {
            if (Debug)
                Log.Debug("Try to add or update item id: {Id} | ThreadId: {ThreadId}", id, System.Threading.Thread.CurrentThread.ManagedThreadId);
            
            using var durationScope = metricManager.CreateIntervalDurationScope(Log.ForInfoEvent().Message("SydenorCache | AddOrUpdate - fnc: {Id}", id), nameof(AddOrUpdateAsync))
                .WithSetup(setup);
            // The value produced by updateFnc is not visible here, so it is read back through
            // GetAsync. That call opens its own scope nested inside this one, and a failing read
            // deletes the entry just as GetAsync does.
            await resolver.ManipulateCacheAsync(new AddOrUpdateCacheManipulation<K, T>(id, updateFnc, durationScope), ct).ConfigureAwait(false);
            if (Debug)
                Log.Debug("Item was added or updated id: {Id} | ThreadId: {ThreadId}", id, System.Threading.Thread.CurrentThread.ManagedThreadId);
            
            return await GetAsync(id, ct).ConfigureAwait(false);
        }
        
        public bool Exist(K id)
        {
            // Synchronous and unmetered, unlike the other lookups.
            return resolver.Contains(id);
        }

        public async Task CleanUnusedItemsAsync(CancellationToken ct = default)
        {
            if (Debug)
                Log.Debug("Try to clean unused items | Thread: {ThreadId}", System.Threading.Thread.CurrentThread.ManagedThreadId);
            
            var durationScope = metricManager.CreateIntervalDurationScope(Log.ForInfoEvent().Message("SydenorCache | clean unused items"), nameof(CleanUnusedItemsAsync))
                .WithSetup(setup); ;
            await resolver.ManipulateCacheAsync(new CacheManipulation<K>(CacheManipulationType.CleanUnused, durationScope), ct).ConfigureAwait(false);
            
            if (Debug)
                Log.Debug("Unused items was clean up | Thread: {ThreadId}", System.Threading.Thread.CurrentThread.ManagedThreadId);
        }
        
        public async Task CleanOversizeItemsAsync(CancellationToken ct = default)
        {
            if (Debug)
                Log.Debug("Try to clean oversize items | ThreadId: {ThreadId}", System.Threading.Thread.CurrentThread.ManagedThreadId);
            
            using var durationScope = metricManager.CreateIntervalDurationScope(Log.ForInfoEvent().Message("SydenorCache | clean oversize items"), nameof(CleanOversizeItemsAsync))
                .WithSetup(setup); 
            await resolver.ManipulateCacheAsync(new CacheManipulation<K>(CacheManipulationType.CheckAndClearOverSize, durationScope), ct).ConfigureAwait(false);
            
            if (Debug)
                Log.Debug("Oversize items was clean up | ThreadId: {ThreadId}:", System.Threading.Thread.CurrentThread.ManagedThreadId);
        }

        /// <summary>
        /// Runs the two passes one after the other under an outer scope, so metrics show the total
        /// alongside each pass's own scope. Unused items are removed first, so the oversize check
        /// sees the reduced set. A failure or cancellation in the first pass means the second pass
        /// does not run.
        /// </summary>
        public async Task CleanUpAsync(CancellationToken ct = default)
        {
            using var durationScope = metricManager.CreateDurationMetricScope(Log.ForInfoEvent().Message("SydenorCache | clean up"), nameof(CleanUpAsync))
                .WithSetup(setup);
            await CleanUnusedItemsAsync(ct).ConfigureAwait(false);
            await CleanOversizeItemsAsync(ct).ConfigureAwait(false);
        }
    }
}
