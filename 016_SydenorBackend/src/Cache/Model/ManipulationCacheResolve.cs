/*
 * Wraps a cache manipulation as a queued Manipulation job. The completion source receives the task
 * that performs the change, so waiting for the change takes two awaits.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Sydenor.Backend.Cache.Model
{
    /// <summary>
    /// A queued manipulation; its result is the task doing the change.
    /// </summary>
    internal class ManipulationCacheResolve<K> : BaseCacheResolve where K : ISydenorCacheKey
    {
        public ManipulationCacheResolve(CacheManipulation<K> manipulation, CancellationToken cancellationToken)
            : base(CacheJobType.Manipulation, cancellationToken)
        {
            Manipulation = manipulation;
        }

        public CacheManipulation<K> Manipulation { get; }

        /// <summary>
        /// RunContinuationsAsynchronously keeps the awaiting code off the thread that sets the
        /// result.
        /// </summary>
        public TaskCompletionSource<Task> CompletionSource { get; }
            = new TaskCompletionSource<Task>(TaskCreationOptions.RunContinuationsAsynchronously);

        public override string ToString() => Manipulation?.ToString();
    }
}
