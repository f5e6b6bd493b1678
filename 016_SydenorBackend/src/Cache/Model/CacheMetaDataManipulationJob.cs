/*
 * Describes one metadata-index change over one or more items, typed by CacheMetaDataJobType, with
 * a bool completion source that is completed when the change is applied.
 * CommonCompletionSourceTask exposes that result as a plain Task, so jobs of any result type can
 * be awaited alike.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Sydenor.Backend.Cache.Model
{
    /// <summary>
    /// A change of the metadata index: the items it applies to and the result of applying it.
    /// </summary>
    internal class CacheMetaDataManipulationJob : ICacheMetaDataJob
    {
        public CacheMetaDataManipulationJob(SydenorCacheMetaDataItem item, CacheMetaDataJobType type)
            : this(new[] { item }, type)
        {
        }

        public CacheMetaDataManipulationJob(IEnumerable<SydenorCacheMetaDataItem> items, CacheMetaDataJobType type)
        {
            // The items are copied into a list here, so later changes to the passed sequence do
            // not reach the job. A null sequence throws at this point.
            Items = items.Cast<ISydenorCacheItem>().ToList();
            Type = type;
        }

        public CacheMetaDataJobType Type { get; }

        public IReadOnlyList<ISydenorCacheItem> Items { get; }

        public TaskCompletionSource<bool> CompletionSource { get; } =
            new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

        public Task CommonCompletionSourceTask => CompletionSource.Task;

        public override string ToString() => $"{Type}: {Items.Count} item(s)";
    }
}
