using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Sydenor.Backend.Http.RequestManager.DelegationHandler
{
    /// <summary>
    ///	Simple delegation handler which is mocking the inner handler with an generated response for requests which fulfills request predicate.
    /// </summary>
    public sealed class MockDelegationHandler : DelegatingHandler
    {
        /// <summary>
        /// List of mock response generators
        /// </summary>
        private IEnumerable<IMockedResponseGenerator> MockGenerators { get; }
        
        /// <summary>
        /// Default delayed of request which is resolved by generator
        /// </summary>
        private TimeSpan SimulatedAsyncDelay { get; }
        
        /// <summary>
        /// Handler constructor
        /// </summary>
        /// <param name="generators">List of mock response generators</param>
        /// <param name="simulatedAsyncDelay">Default delayed of request which is resolved by generator</param>
        /// <exception cref="ArgumentNullException">Constructor parameters is null</exception>
        public MockDelegationHandler(IEnumerable<IMockedResponseGenerator> generators, TimeSpan? simulatedAsyncDelay = default)
        {
            this.MockGenerators = generators ?? throw new ArgumentNullException(nameof(generators));
            this.SimulatedAsyncDelay = simulatedAsyncDelay ?? TimeSpan.FromMilliseconds(500);
        }
        
        /// <summary>
        /// Sending the request through the processing scope of this handler to be used by for instance the <see cref="T:System.Net.Http.HttpClient"/> object sending the request.
        /// </summary>
        /// <param name="request">The <see cref="T:System.Net.Http.HttpRequestMessage"/> that is being sent.</param>
        /// <param name="cancellationToken">The token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>
        /// The <see cref="T:System.Threading.Tasks.Task`1"/> that is performing the operation.
        /// </returns>
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // The first generator whose predicate matches wins, so the order of generators decides
            // priority. Requests that no generator matches go to the inner handler.
            var generator = this.MockGenerators.FirstOrDefault(g => g.ShouldMockRequest(request));
            if (generator != null)
            {
                // The delay imitates network latency, 500 ms unless another value is given.
                // Cancelling during the delay throws out of Task.Delay.
                await Task.Delay(this.SimulatedAsyncDelay, cancellationToken);

                cancellationToken.ThrowIfCancellationRequested();
                var response = generator.GenerateResponse(request);
                if (response != null)
                {
                    return response;
                }
            }

            return await base.SendAsync(request, cancellationToken);
        }
    }
}
