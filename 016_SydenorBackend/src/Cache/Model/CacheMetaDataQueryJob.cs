/*
 * Requests one metadata item by its key. The job is always typed QueryItem, and its completion
 * source receives the found item.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Sydenor.Backend.Cache.Model
{
    /// <summary>
    /// A lookup of one item of the metadata index by its key.
    /// </summary>
    internal class CacheMetaDataQueryJob : ICacheMetaDataJob
    {
        public CacheMetaDataQueryJob(ISydenorCacheKey id)
        {
            Id = id;
        }

        public CacheMetaDataJobType Type => CacheMetaDataJobType.QueryItem;

        public ISydenorCacheKey Id { get; }

        /// <summary>
        /// Continuations run asynchronously. CommonCompletionSourceTask lets this job be awaited
        /// with the others without knowing its result type.
        /// </summary>
        public TaskCompletionSource<ISydenorCacheItem> CompletionSource { get; } =
            new TaskCompletionSource<ISydenorCacheItem>(TaskCreationOptions.RunContinuationsAsynchronously);

        public Task CommonCompletionSourceTask => CompletionSource.Task;

        public override string ToString() => $"{Type}: {Id}";
    }
}
