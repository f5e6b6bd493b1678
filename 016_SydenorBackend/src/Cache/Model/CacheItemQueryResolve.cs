/*
 * Wraps a cache item query as a queued Query job, whose completion source is filled with the task
 * that will yield the item.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Sydenor.Backend.Cache.Model
{
    /// <summary>
    /// A queued query; its result is the task of the item.
    /// </summary>
    internal class CacheItemQueryResolve<K, T> : BaseCacheResolve where K : ISydenorCacheKey
    {
        public CacheItemQueryResolve(CacheItemQuery<K> query, CancellationToken cancellationToken)
            : base(CacheJobType.Query, cancellationToken)
        {
            Query = query;
        }

        public CacheItemQuery<K> Query { get; }

        /// <summary>
        /// The result is a task of the item, so the caller awaits twice. Asynchronous continuations
        /// keep awaiting code off the thread that completes it.
        /// </summary>
        public TaskCompletionSource<Task<ISydenorCacheItem<K, T>>> CompletionSource { get; }
            = new TaskCompletionSource<Task<ISydenorCacheItem<K, T>>>(TaskCreationOptions.RunContinuationsAsynchronously);

        public override string ToString() => Query?.ToString();
    }
}
