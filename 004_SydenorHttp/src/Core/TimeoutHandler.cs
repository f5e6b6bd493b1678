/*
 * Delegating handler that puts a time limit on each request. SendAsync creates a cancellation
 * source linked to the caller's token and set to fire after the timeout. The timeout comes from
 * request.GetTimeout() when that is non-null, and from RequestTimeout otherwise. An infinite
 * timeout creates no source at all. If the send is cancelled while the caller's token is not, the
 * cancellation is reported as a TimeoutException; the source is disposed once the send finishes.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Sydenor.Http.Core
{
    public class TimeoutHandler : DelegatingHandler
	{
		/// <summary>
		/// Static and writable, so changing it affects handlers built afterwards with the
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
			var cts = GetCancellationTokenSource(request, cancellationToken);

			try
			{
				return await base.SendAsync(request, cts?.Token ?? cancellationToken);
			}
			catch (OperationCanceledException)
            {
				if (!cancellationToken.IsCancellationRequested)
                {
					throw new TimeoutException();
				}

				throw;
			}
			finally
			{
				cts?.Dispose();
			}
		}

		private CancellationTokenSource GetCancellationTokenSource(HttpRequestMessage request, CancellationToken cancellationToken)
		{
			var timeout = request.GetTimeout() ?? RequestTimeout;
			if (timeout == Timeout.InfiniteTimeSpan)
			{
				return null;
			}

			var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
			cts.CancelAfter(timeout);

			return cts;
		}
	}
}
