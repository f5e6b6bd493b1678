/*
 * Maps request queue ids to mock delegating handlers, so each queue can be given its own mocked
 * handler.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Sydenor.Http.Core;

namespace Sydenor.Backend.Http.RequestManager.DelegationHandler
{
    /// <summary>
    /// MockDelegationHandlerProvider
    /// </summary>
    public class MockDelegationHandlerProvider : IDelegationHandlerProvider
    {
        private readonly Dictionary<QueueId, MockDelegationHandler> mapper;

        /// <summary>
        /// MockDelegationHandlerProvider constructor
        /// </summary>
        /// <param name="handlers"> mapper entries</param>
        public MockDelegationHandlerProvider(Dictionary<QueueId, MockDelegationHandler> handlers)
        {
            if (handlers == null)
            {
                throw new ArgumentNullException(nameof(handlers));
            }

            // Copies the entries, so later changes to the caller's dictionary don't change which
            // handler a queue receives.
            this.mapper = new Dictionary<QueueId, MockDelegationHandler>(handlers);
        }
        
        /// <inheritdoc />
        public DelegatingHandler HandlerForRequestQueue(QueueId queue)
        {
            // Returns null rather than throwing for a queue with no entry.
            return this.mapper.GetValueOrDefault(queue);
        }
    }
}
