/*
 * Routes every read and change of a keyed item cache through one job queue. QueryAsync and
 * ManipulateCacheAsync enqueue a job and then wait through resolverTask, whose work function
 * Resolve drains the queue in a loop, one job at a time. Each handler stores or hands back a task
 * rather than a finished value, so the id-to-task map changes in queue order while slow fetches,
 * refreshes and deletes finish later, and callers then await that inner task. Items are tracked in
 * cachedItems, in recoveryCache as built instances, and in metaDataProvider as persisted metadata,
 * which the constructor reloads when persistence is on. After each drain, Resolve evicts least
 * recently used items if the metadata total exceeds the configured size.
 */
using Caliburn.Micro;
using NLog;
using PeldaRia.Logging;
using PeldaRia.Utils.Threading;
using Sydenor.Backend.Cache.Model;
using Sydenor.Backend.Common.Cancellation;
using Sydenor.Backend.Logging.Metrics;
using Sydenor.Backend.Logging.Metrics.Common;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Utils.DateTimeHelper;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Sydenor.Backend.Cache
{
    /// <summary>
    /// It is threadsafe cache.synchronization is provided by "worker" tasks. 
    /// </summary>
    internal class BasicCacheItemSyncResolver<K, T> : ICacheItemSyncResolver<K, T>
        where K : ISydenorCacheKey
    {
        /// <summary>
        /// Name of the metadata index file, joined to the cache's absolute path under the data
        /// directory when the setup persists.
        /// </summary>
        private const string MetaDataCacheFileName = "_cache.json";
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        /// <summary>
        /// Polling interval handed to resolverTask together with the IsItemResolved condition of a
        /// waiting job.
        /// </summary>
        private static readonly TimeSpan CheckingItemReadyInterval = TimeSpan.FromMilliseconds(2);
        /// <summary>
        /// Requires both the logger's debug level and the caching debug switch, so every debug
        /// message below is skipped unless both are on.
        /// </summary>
        private static bool Debug => Log.IsDebugEnabled && AppConfig.Debug.DebugCaching;

        private readonly ISydenorCacheItemProvider<K, T> itemProvider;
        /// <summary>
        /// Pending queries and manipulations, enqueued from any thread and taken off by Resolve in
        /// FIFO order.
        /// </summary>
        private readonly ConcurrentQueue<BaseCacheResolve> jobQueue;
        private readonly ISydenorCacheMetaDataProvider metaDataProvider;
        private readonly ICancellationTokenProvider cancellationTokenProvider;
        private readonly ICurrentDateTimeProvider currentDateTimeProvider;

        /// <summary>
        /// Holds the last built instance per key string, so GetInstantly can answer without
        /// queueing and TryToRestoreItem has a fallback when the provider cannot reload an item;
        /// every path that removes an item from cachedItems also deletes it here.
        /// </summary>
        private readonly ISimpleTypedSydenorCache<ISydenorCacheItem<K, T>> recoveryCache;

        /// <summary>
        /// Maps each id to the task that produces its item, which may still be pending. Storing the
        /// task lets a later query for the same id chain onto unfinished work instead of starting a
        /// second fetch. Outside the constructor it is changed only by the job handlers that
        /// Resolve calls.
        /// </summary>
        private readonly Dictionary<K, Task<ISydenorCacheItem<K, T>>> cachedItems;

        /// <summary>
        /// Wraps Resolve as its work function; WaitToComplete hands it each job's readiness
        /// condition.
        /// </summary>
        private readonly OnlyOneTask<int> resolverTask;
        private readonly SydenorCacheSetup setup;

        public BasicCacheItemSyncResolver(SydenorCacheSetup cacheSetup,
            ISydenorCacheItemProvider<K, T> itemProvider,
            ISydenorCacheMetaDataProvider metaDataProvider,
            ICancellationTokenProvider cancellationTokenProvider,
            ICurrentDateTimeProvider currentDateTimeProvider)
        {
            this.itemProvider = itemProvider;
            this.metaDataProvider = metaDataProvider;
            // When no token provider is passed, one is taken from the Caliburn.Micro IoC
            // container.
            this.cancellationTokenProvider = cancellationTokenProvider ?? IoC.Get<ICancellationTokenProvider>();
            this.currentDateTimeProvider = currentDateTimeProvider;
            recoveryCache = SydenorCacheFactory.CreateSimpleTypedCache<ISydenorCacheItem<K, T>>();
            resolverTask = new OnlyOneTask<int>(Resolve);

            jobQueue = new ConcurrentQueue<BaseCacheResolve>();
            cachedItems = new Dictionary<K, Task<ISydenorCacheItem<K, T>>>();
            setup = cacheSetup;

            // Metadata is restored here, before any job can be queued, so the first queries
            // already see the reloaded items.
            if (setup.Persist)
            {
                var metaDataIndexFile = Path.Combine(setup.CreateCachePathAbsolute(AppConfig.Storage.DataDir), MetaDataCacheFileName);
                var restoredItems = metaDataProvider.Init(metaDataIndexFile);
                // Matches only a non-null list with at least one entry, so a null or empty restore
                // leaves the cache empty.
                if (restoredItems is { Count: > 0 })
                {
                    InitCache(restoredItems);
                }
            }
        }

        public int Count => cachedItems.Count;

        /// <summary>
        /// A null id yields false instead of reaching the dictionary, which would throw on a null
        /// key.
        /// </summary>
        public bool Contains(K id) => id != null && cachedItems.ContainsKey(id);

        /// <summary>
        /// Bypasses the queue and reads recoveryCache directly, so pending jobs are not waited for
        /// and the instance may be expired or invalidated.
        /// </summary>
        public ISydenorCacheItem<K, T> GetInstantly(K id)
        {
            return recoveryCache.Get(id.Key);
        }

        /// <summary>
        /// Two awaits are needed: the first ends once the job has been handled and yields the item
        /// task stored for the id, and the second waits for that item itself.
        /// </summary>
        public async Task<ISydenorCacheItem<K, T>> QueryAsync(CacheItemQuery<K> query, CancellationToken ct = default)
        {
            if (Debug)
            {
                Log.Debug("Query item started {Query} | ThreadId: {ThreadId}", query, Thread.CurrentThread.ManagedThreadId);
            }

            var resultTask = await AddToQueue(new CacheItemQueryResolve<K, T>(query, ct)).ConfigureAwait(false);

            if (Debug)
            {
                Log.Debug("Query item {Query} wait for work task | ThreadId: {ThreadID}", query, Thread.CurrentThread.ManagedThreadId);
            }

            return await resultTask.ConfigureAwait(false);
        }

        /// <summary>
        /// Same two-stage wait as QueryAsync: first until Resolve has started the manipulation,
        /// then until the returned work task finishes.
        /// </summary>
        public async Task ManipulateCacheAsync(CacheManipulation<K> manipulation, CancellationToken ct = default)
        {
            if (Debug)
            {
                Log.Debug("Manipulation cache started {Manipulation} | ThreadId: {ThreadId}", manipulation, Thread.CurrentThread.ManagedThreadId);
            }

            var resolve = new ManipulationCacheResolve<K>(manipulation, ct);
            var task = await AddToQueue(resolve).ConfigureAwait(false);

            if (Debug)
            {
                Log.Debug("Manipulation cache {Manipulation} wait for work task | ThreadId: {ThreadId}", manipulation, Thread.CurrentThread.ManagedThreadId);
            }

            await task.ConfigureAwait(false);
        }

        /// <summary>
        /// Each restored entry becomes an already completed task. With InvalidateDataOnStartUp set,
        /// every entry is flagged so its first Get refreshes it through ShouldBeRefreshed. Entries
        /// that fail to reload are skipped. Dictionary.Add throws if two entries reload to the same
        /// Id, and that exception is not caught here.
        /// </summary>
        private void InitCache(List<ISydenorCacheItem> items)
        {
            foreach (var itemDef in items)
            {
                if (setup.InvalidateDataOnStartUp)
                {
                    itemDef.IsInvalidated = true;
                }

                var item = ReloadItem(itemDef);
                if (item != null)
                {
                    cachedItems.Add(item.Id, Task.FromResult(item));
                }
            }
        }

        /// <summary>
        /// Load builds a new instance, so the invalidation flag is copied over from the stored
        /// definition. A missing or corrupt file, or a null from the provider, removes the metadata
        /// entry so it is not restored again. Any exception is logged and turns into null, so one
        /// bad entry does not stop construction.
        /// </summary>
        private ISydenorCacheItem<K, T> ReloadItem(ISydenorCacheItem itemDef)
        {
            try
            {
                ISydenorCacheItem<K, T> item = null;
                if (CheckResolvedFile(itemDef))
                {
                    item = ReloadItemInstance(itemDef);
                }

                if (item != null)
                {
                    item.IsInvalidated = itemDef.IsInvalidated;
                    recoveryCache.AddOrUpdate(itemDef.SerializationKeyData, item);
                    return item;
                }

                if (Debug)
                {
                    Log.Debug("Item with id: {Id} does not exist or is corrupted in local storage", itemDef.SerializationKeyData);
                }

                metaDataProvider.Delete(itemDef);
                return null;
            }
            catch (Exception e)
            {
                Log.Warn(e, "Reloading item: {Id} from local store was failed", itemDef.SerializationKeyData);
                return null;
            }
        }

        /// <summary>
        /// The file check is skipped, and the item accepted, when there is no local store id,
        /// persistence is off or CheckFileOnStart is off. Otherwise the file's length must equal
        /// the recorded Size exactly: with Size 1024 and a file of 1000 bytes the result is false
        /// and the item is dropped.
        /// </summary>
        private bool CheckResolvedFile(ISydenorCacheItem itemDef)
        {
            if (string.IsNullOrEmpty(itemDef.LocalStoreId) || !setup.Persist || !setup.CheckFileOnStart)
            {
                return true;
            }

            var file = new FileInfo(itemDef.LocalStoreId);
            return file.Exists && file.Length == itemDef.Size;
        }

        /// <summary>
        /// Both Get and ForceRefreshedGet go through ProcessGet, and the difference is handled
        /// later in GetItemAsync. The completion source receives the item task without awaiting it,
        /// so the queue loop never blocks on a fetch. Only synchronous errors reach the catch; a
        /// failing fetch shows up when the caller awaits the inner task.
        /// </summary>
        private void ResolveQuery(CacheItemQueryResolve<K, T> toResolve)
        {
            if (Debug)
            {
                Log.Debug("Resolving query: {Query} | ThreadId: {ThreadId}", toResolve.Query, Thread.CurrentThread.ManagedThreadId);
            }

            try
            {
                switch (toResolve.Query.Type)
                {
                    case CacheItemQueryType.Get:
                    case CacheItemQueryType.ForceRefreshedGet:
                        toResolve.CompletionSource.SetResult(ProcessGet(toResolve.Query, toResolve.CancellationToken));
                        break;

                    default:
                        throw new ArgumentOutOfRangeException(nameof(toResolve.Query.Type), $@"Query type {toResolve.Query.Type} is not supported");
                }
            }
            catch (Exception e)
            {
                Log.Warn("Query item cannot be resolved, cause: {Message}", e.Message);
                toResolve.CompletionSource.SetException(e);
            }

            // Set last and also after a failure, so the waiter's condition turns true only once
            // the completion source already holds a result or an exception.
            toResolve.IsItemResolved = true;
        }

        /// <summary>
        /// As with queries, the completion source receives the started work task rather than its
        /// outcome. The AddOrUpdateItem branch casts the manipulation; a manipulation of any other
        /// class throws InvalidCastException, which the catch passes to the caller.
        /// </summary>
        private void ResolveManipulation(ManipulationCacheResolve<K> toResolve)
        {
            toResolve.Manipulation.DurationMetrics.AddInterval("InQueueTime");

            if (Debug)
            {
                Log.Debug("Resolving manipulation: {Manipulation} | ThreadId: {ThreadId}", toResolve.Manipulation, Thread.CurrentThread.ManagedThreadId);
            }

            try
            {
                Task task;
                switch (toResolve.Manipulation.Type)
                {
                    case CacheManipulationType.DeleteItem:
                        task = ProcessDeleteItemAsync(toResolve.Manipulation);
                        break;
                    case CacheManipulationType.CleanUnused:
                        task = CleanUnused();
                        break;
                    case CacheManipulationType.CheckAndClearOverSize:
                        task = ProcessClearItemsOverSize();
                        break;
                    case CacheManipulationType.DeleteAll:
                        task = ProcessDeleteAllAsync();
                        break;
                    case CacheManipulationType.InvalidateAll:
                        task = ProcessInvalidateAllAsync();
                        break;
                    case CacheManipulationType.InvalidateItem:
                        task = ProcessInvalidateItemAsync(toResolve.Manipulation);
                        break;
                    case CacheManipulationType.InvalidateMatchingItems:
                        task = ProcessInvalidateMatchingItemsAsync(toResolve.Manipulation);
                        break;
                    case CacheManipulationType.AddOrUpdateItem:
                        task = ProcessAddOrUpdateItem((AddOrUpdateCacheManipulation<K, T>)toResolve.Manipulation, toResolve.CancellationToken);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(toResolve.Manipulation.Type), $@"Manipulation type {toResolve.Manipulation.Type} is not supported");
                }

                toResolve.CompletionSource.SetResult(task);

                task.ConfigureAwait(false);

                // The continuation runs whether the task succeeded, faulted or was canceled, so
                // the metric scope is always closed.
                task.ContinueWith(_ =>
                {
                    toResolve.Manipulation.DurationMetrics.AddInterval("ResolvedAt");
                    toResolve.Manipulation.DurationMetrics.Dispose();
                });
            }
            catch (Exception e)
            {
                Log.Warn(e, "Manipulation job can not be resolved, cause: {Message}", e.Message);
                toResolve.CompletionSource.SetException(e);
            }

            toResolve.IsItemResolved = true;
        }

        /// <summary>
        /// Only items whose tasks completed successfully are counted and can be evicted; pending
        /// items are left alone. Oldest LastUsed goes first until the total is within TotalSize.
        /// Example: limit 100 and items of 50 (oldest), 40 and 30 sum to 120; evicting the 50
        /// leaves 70, so the loop stops after one item. Metadata removals are sent as one batch.
        /// </summary>
        private Task ProcessClearItemsOverSize()
        {
            if (!setup.IsSizeLimited)
            {
                return Task.CompletedTask;
            }

            // ToList copies the items first, because removing keys from cachedItems while still
            // enumerating its Values would throw.
            var itemsByUsed = cachedItems.Values
                .Where(i => i.IsCompleted && !i.IsFaulted && !i.IsCanceled)
                .Select(i => i.Result)
                .OrderBy(i => i.LastUsed)
                .ToList();

            var currentSize = itemsByUsed.Sum(i => i.Size);
            if (currentSize <= setup.TotalSize)
            {
                return Task.CompletedTask;
            }

            double freedSize = 0;
            var itemsToRemove = new List<ISydenorCacheItem<K>>();
            while (currentSize - freedSize > setup.TotalSize)
            {
                var itemToDelete = itemsByUsed.FirstOrDefault();
                // Stops the loop if the list runs out while the total still exceeds the limit,
                // because the null entry would otherwise throw on its Id.
                if (itemToDelete == null)
                {
                    Log.Warn("Cannot process cleanup of cache, because nothing to delete");
                    break;
                }

                itemsByUsed.Remove(itemToDelete);
                cachedItems.Remove(itemToDelete.Id);
                recoveryCache.Delete(itemToDelete.Id.Key);
                freedSize += itemToDelete.Size;
                itemProvider.Delete(itemToDelete);
                itemsToRemove.Add(itemToDelete);
            }

            return metaDataProvider.DeleteAll(itemsToRemove);
        }

        /// <summary>
        /// An item expires when LastUsed plus LifeTime is earlier than now. Example: last used at
        /// 10:00 with a 30 minute lifetime, checked at 10:31, is removed. The list is copied before
        /// the removal loop for the same enumeration reason as in ProcessClearItemsOverSize.
        /// </summary>
        private Task CleanUnused()
        {
            var refTime = currentDateTimeProvider.GetNow();
            var cleanedUpItems = cachedItems.Values.Where(i => i.IsCompleted
                                                               && !i.IsFaulted
                                                               && !i.IsCanceled
                                                               && i.Result.LastUsed + i.Result.LifeTime < refTime)
                .Select(t => t.Result)
                .OrderBy(i => i.LastUsed)
                .ToList();

            foreach (var cleanedUpItem in cleanedUpItems)
            {
                cachedItems.Remove(cleanedUpItem.Id);
                itemProvider.Delete(cleanedUpItem);
                recoveryCache.Delete(cleanedUpItem.Id.Key);
            }

            return metaDataProvider.DeleteAll(cleanedUpItems);
        }

        /// <summary>
        /// The entry leaves the dictionary at once, so queries handled after this job create a
        /// fresh item. Cleanup of storage waits for the item task; if that task faults,
        /// DeleteItemAsync throws before touching metadata, provider or recoveryCache.
        /// </summary>
        private Task ProcessDeleteItemAsync(CacheManipulation<K> manipulation)
        {
            if (!Contains(manipulation.Id))
            {
                return Task.CompletedTask;
            }

            var task = cachedItems[manipulation.Id];
            cachedItems.Remove(manipulation.Id);
            return DeleteItemAsync(task);
        }

        /// <summary>
        /// Does nothing for a null manipulation, a null Id or an id not in the cache; otherwise it
        /// flags the item in memory first and then in metadata.
        /// </summary>
        private Task ProcessInvalidateItemAsync(CacheManipulation<K> data)
        {
            if (data is not { Id: not null } || !Contains(data.Id))
            {
                return Task.CompletedTask;
            }

            InvalidateItem(cachedItems[data.Id]);
            return metaDataProvider.InvalidateItemAsync(data.Id);
        }

        /// <summary>
        /// Matching keys are copied to a list before the loop. The metadata invalidations for all
        /// of them run concurrently and are awaited together through WhenAll.
        /// </summary>
        private Task ProcessInvalidateMatchingItemsAsync(CacheManipulation<K> data)
        {
            if (data is not { Predicate: not null })
            {
                return Task.CompletedTask;
            }

            var matchingKeys = cachedItems.Keys.Where(data.Predicate).ToList();
            if (matchingKeys.Count == 0)
            {
                return Task.CompletedTask;
            }

            foreach (var matchingKey in matchingKeys)
            {
                InvalidateItem(cachedItems[matchingKey]);
            }

            if (Debug)
            {
                Log.Debug("Items matching the predicate were invalidated [InvalidatedCount: {InvalidatedCount}]", matchingKeys.Count);
            }
            return Task.WhenAll(matchingKeys.Select(id => metaDataProvider.InvalidateItemAsync(id)));
        }

        /// <summary>
        /// Flags every entry in memory, including pending ones through InvalidateItem, then
        /// invalidates all entries in metadata with one call.
        /// </summary>
        private Task ProcessInvalidateAllAsync()
        {
            foreach (var itemTask in cachedItems.Values)
            {
                InvalidateItem(itemTask);
            }

            return metaDataProvider.InvalidateAllAsync();
        }

        /// <summary>
        /// A finished item is flagged at once, a pending one is flagged by a continuation once it
        /// succeeds, and a faulted or canceled task is ignored because it has no item.
        /// </summary>
        private static void InvalidateItem(Task<ISydenorCacheItem<K, T>> itemTask)
        {
            if (itemTask.IsCompletedSuccessfully)
            {
                itemTask.Result.IsInvalidated = true;
            }
            else if (!itemTask.IsCompleted)
            {
                itemTask.ContinueWith(task =>
                {
                    if (task.IsCompletedSuccessfully)
                    {
                        task.Result.IsInvalidated = true;
                    }
                });
            }
        }

        private Task ProcessDeleteAllAsync()
        {
            var deleteItems = new List<ISydenorCacheItem<K>>();
            // The task list is copied because the loop removes entries from cachedItems.
            var tasks = cachedItems.Values.ToList();
            foreach (var task in tasks)
            {
                // A completed task that faulted or was canceled has no value and is skipped here.
                // Pending items are kept and only invalidated, since they cannot be deleted before
                // their value exists.
                if (task.IsCompletedSuccessfully)
                {
                    var item = task.Result;
                    cachedItems.Remove(item.Id);
                    recoveryCache.Delete(item.Id.Key);
                    itemProvider.Delete(item);
                    deleteItems.Add(item);
                    continue;
                }

                InvalidateItem(task);
            }

            // Metadata removes the listed items and marks the remaining ones invalid, matching
            // what happened in memory.
            return metaDataProvider.DeleteItemsInvalidateOthersAsync(deleteItems);
        }

        /// <summary>
        /// The new task is placed under the id before it finishes, so any query handled after this
        /// job awaits it instead of the old value. The old task is passed along so the update can
        /// build on it.
        /// </summary>
        private Task ProcessAddOrUpdateItem(AddOrUpdateCacheManipulation<K, T> manipulation, CancellationToken ct)
        {
            var isAlreadyAdded = cachedItems.TryGetValue(manipulation.Id, out var oldItemTask);
            manipulation.DurationMetrics.AddPayloadParam("InCache", isAlreadyAdded);

            var resultTask = ProcessAddOrUpdateItemTask(manipulation, oldItemTask, ct);
            if (isAlreadyAdded)
            {
                cachedItems[manipulation.Id] = resultTask;
            }
            else
            {
                cachedItems.Add(manipulation.Id, resultTask);
            }

            return resultTask;
        }

        /// <summary>
        /// Add new or override existing data.
        /// </summary>
        /// <param name="manipulation">Manipulation for processing</param>
        /// <param name="oldItemTask">Old existing data.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>Cached data.</returns>
        private async Task<ISydenorCacheItem<K, T>> ProcessAddOrUpdateItemTask(AddOrUpdateCacheManipulation<K, T> manipulation,
                                                                             Task<ISydenorCacheItem<K, T>> oldItemTask,
                                                                             CancellationToken ct)
        {
            var newValue = manipulation.Data;
            // A failed previous task holds no usable item, so it is dropped and the add path is
            // used instead.
            if (oldItemTask != null && (oldItemTask.IsFaulted || oldItemTask.IsCanceled))
            {
                oldItemTask = null;
            }

            // An update function needs the current value. If nothing usable is cached, it is
            // fetched through CreateItemAsync, which also fills recoveryCache and metadata, and
            // the function then maps the old value to the new one.
            if (manipulation.HasUpdateFnc)
            {
                oldItemTask ??= CreateItemAsync(manipulation.Id, manipulation.DurationMetrics, ct);

                var oldItem = await oldItemTask.ConfigureAwait(false);
                newValue = await manipulation.UpdateFnc(oldItem.Get()).ConfigureAwait(false);
            }

            ISydenorCacheItem<K, T> newItem;
            // This covers both an existing item and one just created above; only when neither
            // exists does the provider add a new item.
            if (oldItemTask != null)
            {
                var oldItem = await oldItemTask.ConfigureAwait(false);
                newItem = itemProvider.Update(newValue, oldItem);
            }
            else
            {
                newItem = itemProvider.Add(manipulation.Id, newValue, null);
            }

            recoveryCache.AddOrUpdate(manipulation.Id.Key, newItem);
            await metaDataProvider.AddOrUpdate(newItem).ConfigureAwait(false);
            // Cancellation is checked only after the item has been stored and persisted. A
            // canceled token therefore faults this task even though the new item exists, and a
            // later query restores it through GetItemAsync's fallback.
            ct.ThrowIfCancellationRequested();
            return newItem;
        }

        /// <summary>
        /// Waits for the item first, because its metadata, stored data and recovery entry can only
        /// be found through the finished item.
        /// </summary>
        private async Task DeleteItemAsync(Task<ISydenorCacheItem<K, T>> itemTask)
        {
            var item = await itemTask.ConfigureAwait(false);
            await metaDataProvider.Delete(item).ConfigureAwait(false);
            itemProvider.Delete(item);
            recoveryCache.Delete(item.Id.Key);
        }

        /// <summary>
        /// Drains the queue until it is empty or the token is canceled, handling jobs in order. A
        /// failed dequeue just re-checks the count. Jobs with an unknown type are logged and
        /// counted, but their IsItemResolved flag stays false. The return value is the number of
        /// jobs handled in this pass.
        /// </summary>
        private async Task<int> Resolve(CancellationToken ct)
        {
            if (Debug)
            {
                Log.Debug("Resolving start | ThreadId: {ThreadId}", Thread.CurrentThread.ManagedThreadId);
            }

            var totalResolved = 0;

            while (jobQueue.Count > 0 && !ct.IsCancellationRequested)
            {
                if (!jobQueue.TryDequeue(out var job))
                {
                    continue;
                }

                switch (job.Type)
                {
                    case CacheJobType.Query:
                        ResolveQuery((CacheItemQueryResolve<K, T>)job);
                        break;
                    case CacheJobType.Manipulation:
                        ResolveManipulation((ManipulationCacheResolve<K>)job);
                        break;
                    default:
                        Log.Warn("Type is not supported: {Type}", job.Type);
                        break;
                }

                totalResolved += 1;
            }

            if (Debug)
            {
                Log.Debug("Resolving end, result: {Result}", totalResolved);
            }

            // The size check runs after draining, so evictions happen between batches of jobs and
            // not in the middle of one.
            if (ShouldCleanUp())
            {
                if (Debug)
                {
                    Log.Debug("Cache: {Name} is oversize, need to be clean up", setup.Name);
                }

                await ProcessClearItemsOverSize();
            }

            return totalResolved;
        }

        /// <summary>
        /// Compares the limit with the metadata provider's total, while ProcessClearItemsOverSize
        /// recomputes the total from finished items in memory.
        /// </summary>
        private bool ShouldCleanUp() => setup.IsSizeLimited && setup.TotalSize < metaDataProvider.TotalSize;

        /// <summary>
        /// The fetched item is stored in recoveryCache before the first cancellation check, so a
        /// value that arrives after cancellation is still kept for later restores.
        /// </summary>
        private async Task<ISydenorCacheItem<K, T>> CreateItemAsync(K id, IIntervalDurationLogScope metric, CancellationToken ct)
        {
            if (Debug)
            {
                Log.Debug("Create item with Id: {Id} started | ThreadId: {ThreadId}", id, Thread.CurrentThread.ManagedThreadId);
            }

            var result = await itemProvider.ResolveAsync(id, ct).ConfigureAwait(false);
            recoveryCache.AddOrUpdate(id.Key, result);
            ct.ThrowIfCancellationRequested();
            await metaDataProvider.AddOrUpdate(result).ConfigureAwait(false);
            ct.ThrowIfCancellationRequested();

            if (Debug)
            {
                Log.Debug("Create item with Id: {Id} ended | ThreadId: {ThreadId}", id, Thread.CurrentThread.ManagedThreadId);
            }

            metric.AddInterval("ResolvedAt");
            return result;
        }

        /// <summary>
        /// Runs for a query on an id already in the map and chains onto that id's previous task. If
        /// the previous task failed, the item is restored from metadata or else created anew. It
        /// then refreshes the item when it is invalid, expired or force-refresh is allowed, stamps
        /// LastUsed and persists the metadata.
        /// </summary>
        private async Task<ISydenorCacheItem<K, T>> GetItemAsync(CacheItemQuery<K> query, Task<ISydenorCacheItem<K, T>> itemTask, CancellationToken ct)
        {
            if (Debug)
            {
                Log.Debug("Get item with Id: {Id} started | ThreadId: {ThreadId}", query.Id, Thread.CurrentThread.ManagedThreadId);
            }

            ISydenorCacheItem<K, T> item;

            try
            {
                item = await itemTask.ConfigureAwait(false);
            }
            catch (Exception e)
            {
                if (Debug)
                {
                    Log.Debug(e, "Cache resolving task finished by error. Try to restore from local store");
                }

                item = await TryToRestoreItem(query.Id);
                if (item == null)
                {
                    if (Debug)
                    {
                        Log.Debug("item was not restored from local store. Try to create new one");
                    }

                    // Early return: a newly created item skips the refresh check and the LastUsed
                    // stamp, and gets a metric scope that records nothing instead of the query's
                    // scope.
                    return await CreateItemAsync(query.Id, new OffIntervalDurationLogScope(), ct);
                }
            }

            ct.ThrowIfCancellationRequested();

            if (Debug)
            {
                Log.Debug("Get item with Id: {Id} started | ThreadId: {ThreadId}", item.Id, Thread.CurrentThread.ManagedThreadId);
            }

            // && binds tighter than ||, so the condition reads: needs a refresh, or (a forced get
            // and forcing is allowed now).
            if (ShouldBeRefreshed(item) || query.Type == CacheItemQueryType.ForceRefreshedGet && CanExecuteForceRefresh(item))
            {
                query.MetricScope.WithItemRefreshed(true);

                if (Debug)
                {
                    Log.Debug("Get item with Id: {Id} - refresh start | ThreadId: {ThreadId}", item.Id, Thread.CurrentThread.ManagedThreadId);
                }

                try
                {
                    var refreshedItem = await itemProvider.Refresh(item, ct).ConfigureAwait(false);
                    recoveryCache.AddOrUpdate(query.Id.Key, refreshedItem);
                    // Stamping LastUpdated restarts the item's validity window used by
                    // ShouldBeRefreshed and CanExecuteForceRefresh.
                    refreshedItem.LastUpdated = currentDateTimeProvider.GetNow();

                    if (Debug)
                    {
                        Log.Debug("Get item with Id: {Id} - refresh end | ThreadId: {ThreadId}", item.Id, Thread.CurrentThread.ManagedThreadId);
                    }

                    await metaDataProvider.AddOrUpdate(refreshedItem).ConfigureAwait(false);

                    return refreshedItem;
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    if (Debug)
                    {
                        Log.Debug(e, "Item with id: {Id} cannot be refreshed, cause: {Message}, return old version", item.Id, e.Message);
                    }
                }
            }
            else
            {
                query.MetricScope.WithItemRefreshed(false);
            }

            ct.ThrowIfCancellationRequested();
            item.LastUsed = currentDateTimeProvider.GetNow();
            await metaDataProvider.AddOrUpdate(item).ConfigureAwait(false);

            query.MetricScope.AddInterval("ResolvedAt");

            return item;
        }

        /// <summary>
        /// Looks the id up in metadata and rebuilds the item. If the provider cannot load it, the
        /// last instance in recoveryCache is used, and only when that is absent too is the metadata
        /// entry deleted. A missing entry or any exception yields null.
        /// </summary>
        private async Task<ISydenorCacheItem<K, T>> TryToRestoreItem(K id)
        {
            try
            {
                var existingItem = await metaDataProvider.TryGetItemAsync(id);
                if (existingItem != null)
                {
                    var item = ReloadItemInstance(existingItem);
                    if (item == null)
                    {
                        item = recoveryCache.Get(id.Key);
                        if (item == null)
                        {
                            await metaDataProvider.Delete(existingItem);
                        }
                    }

                    return item;
                }
            }
            catch (Exception e)
            {
                Log.Warn(e, "Item with id: {Id} cannot be restored", id);
            }

            return null;
        }

        /// <summary>
        /// Activator.CreateInstance&lt;K&gt; needs K to have a public parameterless constructor.
        /// The new key is filled from the serialized key data and wrapped with the stored metadata
        /// before the provider loads the typed item.
        /// </summary>
        private ISydenorCacheItem<K, T> ReloadItemInstance(ISydenorCacheItem item)
        {
            var id = Activator.CreateInstance<K>();
            id.Init(item.SerializationKeyData);
            var bItem = new BasicCacheItem<K>(item, id);
            return itemProvider.Load(bItem);
        }

        /// <summary>
        /// A zero limit always allows forcing. Otherwise the last update must be older than the
        /// limit: with a 5 second limit and an update 3 seconds ago, the result is false and the
        /// cached item is served.
        /// </summary>
        private bool CanExecuteForceRefresh(ISydenorCacheItem<K, T> item) => item != null
                                                                           && (setup.ForceRefreshTimeLimit == TimeSpan.Zero
                                                                               || currentDateTimeProvider.GetNow() - item.LastUpdated
                                                                               > setup.ForceRefreshTimeLimit);

        /// <summary>
        /// A new id gets a fetch task. A known id gets its entry replaced by a task that awaits the
        /// previous one, so queries for the same id complete in queue order and each one sees what
        /// the earlier one refreshed. The returned task is the one now in the map.
        /// </summary>
        private Task<ISydenorCacheItem<K, T>> ProcessGet(CacheItemQuery<K> query, CancellationToken ct)
        {
            query.MetricScope.AddInterval("InQueueTime");

            if (Debug)
            {
                Log.Debug("ProcessGet item started {Id} | ThreadId: {ThreadId}", query.Id, Thread.CurrentThread.ManagedThreadId);
            }

            if (!cachedItems.ContainsKey(query.Id))
            {
                query.MetricScope.AddPayloadParam("InCache", false);
                cachedItems.Add(query.Id, CreateItemAsync(query.Id, query.MetricScope, ct));
            }
            else
            {
                query.MetricScope.AddPayloadParam("InCache", true);
                cachedItems[query.Id] = GetItemAsync(query, cachedItems[query.Id], ct);
            }

            if (Debug)
            {
                Log.Debug("ProcessGet item end {Id} | ThreadId: {ThreadId}", query.Id, Thread.CurrentThread.ManagedThreadId);
            }

            return cachedItems[query.Id];
        }

        /// <summary>
        /// True when the item is flagged invalid or its age exceeds ValidityTime: with a 10 minute
        /// validity and a last update 12 minutes ago, it refreshes.
        /// </summary>
        private bool ShouldBeRefreshed(ISydenorCacheItem<K, T> item) => item != null
                                                                      && (item.IsInvalidated
                                                                          || currentDateTimeProvider.GetNow() - item.LastUpdated > item.ValidityTime);

        /// <summary>
        /// DependOnUser chooses the user-operation token over the general operation token.
        /// </summary>
        private CancellationToken GetMainSyncCancellationToken()
        {
            return setup.DependOnUser
                ? cancellationTokenProvider.GetUserOperationToken()
                : cancellationTokenProvider.GetOperationToken();
        }

        /// <summary>
        /// Once the job is marked resolved, the completion source holds the item task, or the
        /// exception set by ResolveQuery, which this await throws to the caller.
        /// </summary>
        private async Task<Task<ISydenorCacheItem<K, T>>> AddToQueue(CacheItemQueryResolve<K, T> jobToResolve)
        {
            jobQueue.Enqueue(jobToResolve);
            if (Debug)
            {
                Log.Debug("Query: {Job} wait for completion | ThreadId: {ThreadId}", jobToResolve, Thread.CurrentThread.ManagedThreadId);
            }

            await WaitToComplete(jobToResolve).ConfigureAwait(false);
            return await jobToResolve.CompletionSource.Task.ConfigureAwait(false);
        }

        /// <summary>
        /// Same as the query overload, but it yields the manipulation's work task.
        /// </summary>
        private async Task<Task> AddToQueue(ManipulationCacheResolve<K> jobToResolve)
        {
            jobQueue.Enqueue(jobToResolve);
            if (Debug)
            {
                Log.Debug("Manipulation: {Manipulation} wait for completion | ThreadId: {ThreadId}", jobToResolve, Thread.CurrentThread.ManagedThreadId);
            }

            await WaitToComplete(jobToResolve).ConfigureAwait(false);
            return await jobToResolve.CompletionSource.Task.ConfigureAwait(false);
        }

        /// <summary>
        /// Passing the token getter as a method group leaves to resolverTask when it asks for the
        /// token, instead of fixing a token here.
        /// </summary>
        private async Task WaitToComplete(BaseCacheResolve resolve)
        {
            await resolverTask.WaitFor(() => resolve.IsItemResolved,
                            CheckingItemReadyInterval,
                            setup.ResolveItemTimeout,
                            GetMainSyncCancellationToken)
                .ConfigureAwait(false);
        }
    }
}
