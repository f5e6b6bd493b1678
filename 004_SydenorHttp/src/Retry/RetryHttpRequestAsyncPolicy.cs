using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using PeldaRia.Logging;
using Sydenor.Http.Core;

namespace Sydenor.Http.Retry
{
    /// <summary>
    /// Sends a request up to MaxAttempts times. A try is repeated after a network failure, a timeout,
    /// or a 408, 429, 500, 502, 503 or 504 answer; the last try's outcome goes to the caller as it is.
    /// Cancellation is never retried.
    /// </summary>
    public class RetryHttpRequestAsyncPolicy : IRetryHttpRequestAsyncPolicy
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        private readonly Func<int, TimeSpan> delayGenerator;

        private RetryHttpRequestAsyncPolicy(int maxAttempts, Func<int, TimeSpan> delayGenerator)
        {
            if (maxAttempts < 1)
                throw new ArgumentException($"Attempt count must be at least one - passed value [{maxAttempts}]", nameof(maxAttempts));

            MaxAttempts = maxAttempts;
            this.delayGenerator = delayGenerator;
        }

        public int MaxAttempts { get; }

        /// <summary>
        /// A policy of one attempt adds nothing, so callers send directly.
        /// </summary>
        public bool IsNeed => MaxAttempts > 1;

        /// <summary>
        /// A request message can be sent only once, so every try sends a copy of it.
        /// </summary>
        public Task<HttpResponseMessage> SendRequest(HttpClient client, HttpRequestMessage request, CancellationToken token)
        {
            return SendRequest(async ct => await client.SendAsync(await request.CloneAsync().ConfigureAwait(false), ct), token);
        }

        public Task<HttpResponseMessage> SendRequest(IHttpRequestRetryWrapper requestWrapper, CancellationToken token)
        {
            return SendRequest(requestWrapper.CallAsync, token);
        }

        public async Task<HttpResponseMessage> SendRequest(Func<CancellationToken, Task<HttpResponseMessage>> operation, CancellationToken token)
        {
            for (var attempt = 1; ; attempt++)
            {
                if (attempt > 1)
                {
                    var delay = delayGenerator(attempt - 1);
                    if (delay > TimeSpan.Zero)
                        await Task.Delay(delay, token).ConfigureAwait(false);
                }

                HttpResponseMessage response;
                try
                {
                    response = await operation(token).ConfigureAwait(false);
                }
                catch (Exception e) when (attempt < MaxAttempts && !token.IsCancellationRequested &&
                                          (e is HttpRequestException || e is TimeoutException))
                {
                    Log.Info(e, "Request attempt {Attempt} of {MaxAttempts} failed: {Message}", attempt, MaxAttempts, e.Message);
                    continue;
                }

                if (attempt < MaxAttempts && IsTransient(response.StatusCode))
                {
                    Log.Info("Request attempt {Attempt} of {MaxAttempts} answered {StatusCode}", attempt, MaxAttempts, (int)response.StatusCode);
                    response.Dispose();
                    continue;
                }

                return response;
            }
        }

        private static bool IsTransient(HttpStatusCode code)
        {
            switch ((int)code)
            {
                case 408:
                case 429:
                case 500:
                case 502:
                case 503:
                case 504:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// maxRetries is the number of tries in all; delay is in seconds.
        /// </summary>
        public class Builder
        {
            private int maxAttempts = 1;
            private Func<int, TimeSpan> delayGenerator = _ => TimeSpan.Zero;

            /// <summary>
            /// The same wait before every retry.
            /// </summary>
            public Builder WithConstDelay(int maxRetries, int delay = 0)
            {
                maxAttempts = maxRetries;
                delayGenerator = _ => TimeSpan.FromSeconds(delay);
                return this;
            }

            /// <summary>
            /// Retry n waits n times delay, e.g. 5 s, 10 s, 15 s.
            /// </summary>
            public Builder WithLinearDelay(int maxRetries, int delay)
            {
                maxAttempts = maxRetries;
                delayGenerator = retry => TimeSpan.FromSeconds(retry * delay);
                return this;
            }

            /// <summary>
            /// Retry n waits factor to the power n, e.g. 2 s, 4 s, 8 s.
            /// </summary>
            public Builder WithExponentialDelay(int maxRetries, int factor)
            {
                maxAttempts = maxRetries;
                delayGenerator = retry => TimeSpan.FromSeconds(Math.Pow(factor, retry));
                return this;
            }

            public IRetryHttpRequestAsyncPolicy Build()
            {
                return new RetryHttpRequestAsyncPolicy(maxAttempts, delayGenerator);
            }
        }
    }
}
