/*
 * Keeps cache item metadata in a plain in-memory list and passes changes and lookups through a
 * queue of jobs. Each public method wraps its items in a job, enqueues it and waits while the
 * Resolve loop run by syncTask drains the queue in FIFO order. Resolve calls the matching internal
 * method and completes the job's completion source with the result or the exception. Because every
 * change to Items and TotalSize happens inside Resolve, jobs see each other's effects in queue
 * order. Keys are compared by their serialized key string, and the internal methods are virtual so
 * a subclass can change the storage while keeping the queue.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Sydenor.Backend.Cache.Model;
using Sydenor.Backend.Settings;
using PeldaRia.Logging;
using PeldaRia.Utils.Threading;

namespace Sydenor.Backend.Cache.Provider
{
    /// <summary>
    /// The main target of this class is to provide a simple way how to deal with cached items. Its target is not speed.
    /// </summary>
    public class SydenorCacheMetaDataMemoryProvider :  ISydenorCacheMetaDataProvider
    {
        /// <summary>
        /// Wraps Resolve; WaitCompletion waits through it, so callers never run Resolve directly.
        /// </summary>
        private readonly OnlyOneTask<bool> syncTask;
        /// <summary>
        /// Manipulation jobs and query jobs share one queue, so a lookup queued after an add sees
        /// that add.
        /// </summary>
        private readonly ConcurrentQueue<ICacheMetaDataJob> syncJobs;
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Both spans go to syncTask.WaitFor in WaitCompletion, together with the check that the
        /// job's completion task has finished.
        /// </summary>
        private static readonly TimeSpan CheckingInterval = TimeSpan.FromMilliseconds(2);
        private static readonly TimeSpan ResolvingTimeoutInterval = TimeSpan.FromSeconds(2);
        
        /// <summary>
        /// Debug logging needs both the logger's debug level and the caching debug switch in the
        /// app configuration, so normal runs skip building these messages.
        /// </summary>
        protected static bool Debug => Log.IsDebugEnabled && AppConfig.Debug.DebugCaching;

        /// <summary>
        /// Changed and read only by Resolve's jobs, apart from Init, which runs before any job is
        /// queued.
        /// </summary>
        protected List<ISydenorCacheItem> Items { get; set; }

        public SydenorCacheMetaDataMemoryProvider() 
            : this(new List<ISydenorCacheItem>())
        {
        }
        
        public SydenorCacheMetaDataMemoryProvider(List<ISydenorCacheItem> initItems)
        {
            syncJobs = new ConcurrentQueue<ICacheMetaDataJob>();
            syncTask = new OnlyOneTask<bool>(Resolve);
            // The list is copied, so later changes to the caller's list do not reach Items, and a
            // null list throws here.
            Items = new List<ISydenorCacheItem>(initItems);
            // For example, two initial items of size 10 and 5 start TotalSize at 15.
            TotalSize = initItems.Sum(i => i.Size);
        }

        /// <summary>
        /// Reads Items directly instead of through a job and returns a copy, so the caller can
        /// change the returned list without touching the stored one.
        /// </summary>
        public virtual List<ISydenorCacheItem> Init(string source)
        {
            return Items.ToList();
        }
        
        /// <summary>
        /// Thread safe
        /// </summary>
        public async Task AddOrUpdate(ISydenorCacheItem item)
        {
            if (Debug)
            {
                Log.Debug("Try to AddOrUpdate item id:  {SerializationKeyData}", item.SerializationKeyData);
            }

            var job 
                = new CacheMetaDataManipulationJob(new SydenorCacheMetaDataItem(item), CacheMetaDataJobType.AddOrUpdate);
            // The job's own result or exception is never awaited here, so a failed add does not
            // throw to the caller, and the method returns once the wait ends.
            await AddToQueue(job).ConfigureAwait(false);
            
            if (Debug)
            {
                Log.Debug("AddOrUpdate finished for item id: {SerializationKeyData}", item.SerializationKeyData);
            }
        }

        /// <summary>
        /// Thread safe
        /// </summary>
        public async Task Delete(ISydenorCacheItem item)
        {
            if (Debug)
            {
                Log.Debug("Try to delete one item id: {SerializationKeyData}", item.SerializationKeyData);
            }
            
            var job 
                = new CacheMetaDataManipulationJob(new SydenorCacheMetaDataItem(item), CacheMetaDataJobType.Delete);
            // Returns after the wait whether or not the key was found, because the job's true or
            // false result is not read.
            await AddToQueue(job).ConfigureAwait(false);

            if (Debug)
            {
                Log.Debug("Delete finished for item id: {SerializationKeyData}", item.SerializationKeyData);
            }
        }

        /// <summary>
        /// Thread safe
        /// </summary>
        public async Task DeleteAll(IEnumerable<ISydenorCacheItem> itemsToDelete)
        {
            if (Debug)
            {
                Log.Debug("Try to delete more items");
            }
            
            // All items go into one job, so the whole batch is removed in one step of Resolve with
            // no other job between them.
            var job 
                = new CacheMetaDataManipulationJob(itemsToDelete.Select(i => new SydenorCacheMetaDataItem(i)), CacheMetaDataJobType.Delete);
            await AddToQueue(job).ConfigureAwait(false);

            if (Debug)
            {
                Log.Debug("Deleted finished more items");
            }
        }

        /// <summary>
        /// Thread safe
        /// </summary>
        public async Task DeleteItemsInvalidateOthersAsync(IEnumerable<ISydenorCacheItem> items)
        {
            if (Debug)
            {
                Log.Debug("Try to delete more items");
            }
            
            // Deletes the given items and then flags every item still held as invalidated, inside
            // one job, so no add can land between the two steps.
            var job 
                = new CacheMetaDataManipulationJob(items.Select(i => new SydenorCacheMetaDataItem(i)), CacheMetaDataJobType.DeleteItemsAndInvalidateOthers);
            await AddToQueue(job).ConfigureAwait(false);

            if (Debug)
            {
                Log.Debug("Deleted finished more items");
            }
        }

        /// <summary>
        /// Thread safe
        /// </summary>
        public async Task<ISydenorCacheItem> TryGetItemAsync(ISydenorCacheKey id)
        {
            if (Debug)
            {
                Log.Debug("Try to get item with id: {Id}", id);
            }
            
            var job 
                = new CacheMetaDataQueryJob(id);
            await AddToQueue(job).ConfigureAwait(false);

            if (Debug)
            {
                Log.Debug("Deleted finished more items");
            }
            
           // Unlike the manipulation methods, the lookup awaits the completion source itself, so a
           // query that throws inside Resolve rethrows here, and a key that is not held yields
           // null.
           return await job.CompletionSource.Task;
        }

        /// <summary>
        /// Thread safe
        /// </summary>
        public async Task InvalidateAllAsync()
        {
            if (Debug)
            {
                Log.Debug("Try to invalidate all items");
            }

            // Deleting nothing and invalidating the others flags every item held when the job runs,
            // including items whose adds were queued before it.
            var job =
                new CacheMetaDataManipulationJob(Enumerable.Empty<SydenorCacheMetaDataItem>(), CacheMetaDataJobType.DeleteItemsAndInvalidateOthers);
            await AddToQueue(job).ConfigureAwait(false);

            if (Debug)
            {
                Log.Debug("All items were invalidated");
            }
        }

        /// <summary>
        /// Thread safe
        /// </summary>
        public async Task InvalidateItemAsync(ISydenorCacheKey id)
        {
            if (Debug)
            {
                Log.Debug("Try to invalidate item with id: {Id}", id);
            }

            // The lookup is a queued job, so an AddOrUpdate queued before it is seen.
            var item = await TryGetItemAsync(id).ConfigureAwait(false);
            // An unknown key is a no-op, and no invalidate job is queued.
            if (item == null)
            {
                return;
            }

            var job =
                new CacheMetaDataManipulationJob(new SydenorCacheMetaDataItem(item), CacheMetaDataJobType.Invalidate);
            await AddToQueue(job).ConfigureAwait(false);

            if (Debug)
            {
                Log.Debug("Item with id: {Id} was invalidated", id);
            }
        }

        /// <summary>
        /// Calculated based on current items, it is not managed manually e.g. there is no method Add
        /// </summary>
        public long TotalSize { get; private set; }

        /// <summary>
        /// Runs only inside Resolve. A null or empty serialized key gives null; otherwise the first
        /// item with an equal key string is returned.
        /// </summary>
        protected virtual ISydenorCacheItem TryToGetItemInternal(string sid)
        {
            if (string.IsNullOrEmpty(sid))
            {
                return null;
            }

            return Items.FirstOrDefault(i => i.SerializationKeyData == sid);
        }
        
        /// <summary>
        /// Returns how many of the given items matched at least one stored entry. For each match it
        /// removes every stored entry with that key, but TotalSize drops only by the size of the
        /// item passed in. For example, deleting A of size 10 from Items holding A and B of size 5,
        /// with TotalSize 15, leaves B, TotalSize 5 and a result of 1.
        /// </summary>
        protected virtual int DeleteInternal(IEnumerable<ISydenorCacheItem> itemsToDelete)
        {
            if (Debug)
            {
                Log.Debug("Try to delete items");
            }
            
            var result = 0;
            foreach (var toDelete in itemsToDelete)
            {
                if (Items.RemoveAll(i => i.SerializationKeyData == toDelete.SerializationKeyData) > 0)
                {
                    TotalSize -= toDelete.Size;
                    result++;
                }
            }

            if (Debug)
            {
                Log.Debug("Items {Deleted} was removed", result);
            }
            
            return result;
        }

        /// <summary>
        /// Always returns true; the debug count is the number of items left after the deletions,
        /// all of which are now flagged.
        /// </summary>
        protected virtual bool DeleteItemsInvalidateOthersInternal(IEnumerable<ISydenorCacheItem> itemsToDelete)
        {
            DeleteInternal(itemsToDelete);
            InvalidateItemsInternal(Items);

            if (Debug)
            {
                Log.Debug("Items {InvalidatedCount} were invalidated", Items.Count);
            }
            
            return true;
        }
        
        protected virtual bool AddOrUpdateInternal(IEnumerable<ISydenorCacheItem> itemsToAdd)
        {
            // Keys must be unique within the batch: a repeated key makes ToDictionary throw, and
            // Resolve sets that exception on the job.
            var itemsDic = itemsToAdd.ToDictionary(i => i.SerializationKeyData, i => i);

            if (Debug)
            {
                Log.Debug("Try to add or update {NewItemsCount} items", itemsDic.Count);
            }

            //update
            var removed = DeleteInternal(Items.Where(i => itemsDic.ContainsKey(i.SerializationKeyData)).ToArray());
            // Stored entries with a matching key were removed just above, so adding all new values
            // replaces them. For example, with Items A(10) and B(5) and new values A'(12) and
            // C(3), A is removed, TotalSize goes from 15 to 5 and then to 20, and the log shows
            // one added and one updated.
            Items.AddRange(itemsDic.Values); //Update values
            TotalSize += itemsDic.Values.Sum(i => i.Size);
            
            if (Debug)
            {
                Log.Debug("Added: {Added} or update: {Removed} items", itemsDic.Count - removed, removed);
            }
            
            return true;
        }

        /// <summary>
        /// Sets the flag on the entries kept in Items whose keys match the items passed in.
        /// </summary>
        protected virtual bool InvalidateItemsInternal(IEnumerable<ISydenorCacheItem> items)
        {
            // The keys are gathered into a set first, so the stored list is scanned once, and keys
            // with no stored entry are ignored.
            var keys = new HashSet<string>(items.Select(i => i.SerializationKeyData));
            foreach (var item in Items.Where(i => keys.Contains(i.SerializationKeyData)))
            {
                item.IsInvalidated = true;
            }

            return true;
        }
        
        private async Task AddToQueue(CacheMetaDataManipulationJob manipulationJob)
        {
            // The queue is concurrent, so many callers may enqueue at once while Resolve drains
            // it.
            syncJobs.Enqueue(manipulationJob);
            await WaitCompletion(manipulationJob).ConfigureAwait(false);
        }
        
        private async Task AddToQueue(CacheMetaDataQueryJob queryJob)
        {
            syncJobs.Enqueue(queryJob);
            await WaitCompletion(queryJob).ConfigureAwait(false);
        }

        private async Task WaitCompletion(ICacheMetaDataJob job)
        {
            // Any exception from the wait is only logged as a warning, and the caller goes on
            // without one.
            try
            {
                await syncTask
                    .WaitFor(() => job.CommonCompletionSourceTask.IsCompleted, CheckingInterval, ResolvingTimeoutInterval)
                    .ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Log.Warn(e, "Waiting for resolving job: {Job} failed", job);
            }
        }

        private Task<bool> Resolve(CancellationToken ct)
        {
            if (Debug)
            {
                Log.Debug("Sync job task executed, jobs: {ToResolveCount}", syncJobs.Count);
            }
            
            // Keeps draining until the queue is empty, so jobs enqueued while this loop runs are
            // handled in the same pass.
            while (syncJobs.Count > 0)
            {
                //jobs dequeued
                if (syncJobs.TryDequeue(out var job))
                {
                    //Manipulation jobs solved synchronously
                    if (job.Type != CacheMetaDataJobType.QueryItem)
                    {
                        //Manipulation jobs
                        var manipulationJob = (CacheMetaDataManipulationJob) job;

                        try
                        {
                            switch (job.Type)
                            {
                                case CacheMetaDataJobType.AddOrUpdate:
                                    // In each case the completion source gets the internal
                                    // method's result; in the catch below it gets the exception
                                    // instead.
                                    manipulationJob.CompletionSource.SetResult( 
                                        AddOrUpdateInternal(manipulationJob.Items));
                                    break;
                                case CacheMetaDataJobType.Delete:
                                    // A delete counts as successful only when at least one stored
                                    // entry was removed.
                                    manipulationJob.CompletionSource.SetResult(DeleteInternal(manipulationJob.Items) > 0);
                                    break;
                                case CacheMetaDataJobType.Invalidate:
                                    manipulationJob.CompletionSource.SetResult(InvalidateItemsInternal(manipulationJob.Items));
                                    break;
                                case CacheMetaDataJobType.DeleteItemsAndInvalidateOthers:
                                    manipulationJob.CompletionSource.SetResult(
                                        DeleteItemsInvalidateOthersInternal(manipulationJob.Items));
                                    break;
                            }
                        }
                        catch (Exception e)
                        {
                            Log.Warn(e, "Manipulation job error for type: {Type}", manipulationJob.Type);
                            manipulationJob.CompletionSource.SetException(e);
                        } 
    
                    }
                    else if(job.Type == CacheMetaDataJobType.QueryItem)
                    {
                        var query = (CacheMetaDataQueryJob) job;
                        try
                        {
                            if (job.Type == CacheMetaDataJobType.QueryItem)
                            {
                                // A query looks up by the key's serialized data, the same string
                                // the stored items are matched by.
                                query.CompletionSource.SetResult(TryToGetItemInternal(query.Id.SerializationData));
                            }
                        }
                        catch (Exception e)
                        {
                            Log.Warn(e, "Query job error for id: {SerializationId}", query.Id);
                            query.CompletionSource.SetException(e);
                        }
                    }
                }
            }
            
            if (Debug)
            {
                Log.Debug("Sync job task finished, jobs: {ToResolveCount}", syncJobs.Count);
            }

            // All the work is done synchronously, so an already completed task is returned.
            return Task.FromResult(true);
        }
    }
}
