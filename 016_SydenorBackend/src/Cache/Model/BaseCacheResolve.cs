using System.Threading;
using System.Threading.Tasks;

namespace Sydenor.Backend.Cache.Model
{
    /// <summary>
    /// A job in the resolver's queue; the worker sets IsItemResolved once the job's completion
    /// source is filled.
    /// </summary>
    internal abstract class BaseCacheResolve
    {
        private volatile bool isItemResolved;

        protected BaseCacheResolve(CacheJobType type, CancellationToken cancellationToken)
        {
            Type = type;
            CancellationToken = cancellationToken;
        }

        public CacheJobType Type { get; }

        public CancellationToken CancellationToken { get; }

        public bool IsItemResolved
        {
            get => isItemResolved;
            set => isItemResolved = value;
        }
    }
}
