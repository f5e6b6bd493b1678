using System.Net.Http;
using Sydenor.Http.Core;

namespace Sydenor.Backend.Http.RequestManager.DelegationHandler
{
    /// <summary>
    /// Provider for http message delegation handler.
    /// </summary>
    public interface IDelegationHandlerProvider
    {
        /// <summary>
        /// Provides http message delegation handler which can use for requests in configured queue.
        /// </summary>
        /// <param name="queue">Queue id value</param>
        /// <returns>Delegation handler</returns>
        DelegatingHandler HandlerForRequestQueue(QueueId queue);
    }
}
