/*
 * Message handler that cancels each request after a timeout and reports that expiry as
 * TimeoutException rather than as cancellation. The timeout comes from the request when GetTimeout
 * returns one, otherwise from RequestTimeout, which defaults to 30 seconds.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Sydenor.Backend.Http
{
    public class TimeoutHandler : DelegatingHandler
    {
        /// <summary>
        /// Static and assignable, so a change affects only handlers created afterwards with the
        /// one-argument constructor.
        /// </summary>
        public static TimeSpan DefaultTimeout = TimeSpan.FromSeconds(30);
        public TimeSpan RequestTimeout { get; }
        
        public TimeoutHandler(HttpMessageHandler inner)
            : this(inner, DefaultTimeout)
        {
        }

        public TimeoutHandler(HttpMessageHandler inner, TimeSpan timeout)
            : base(inner)
        {
            RequestTimeout = timeout;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            using var cts = GetCancellationTokenSource(request, cancellationToken);
            try
            {
                // A cancellation the caller's token did not request can only come from the linked
                // timeout source, so the catch below converts only that case into
                // TimeoutException.
                return await base.SendAsync(request, cts?.Token ?? cancellationToken);
            }
            catch (OperationCanceledException) when (!cancellationToken.IsCancellationRequested)
            {
                throw new TimeoutException();
            }
        }

        private CancellationTokenSource GetCancellationTokenSource(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var timeout = request.GetTimeout() ?? RequestTimeout;
            if (timeout == Timeout.InfiniteTimeSpan)
            {
                // No need to create a CTS if there's no timeout
                return null;
            }
            
            var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            cts.CancelAfter(timeout);
            
            return cts;
        }
    }
}
