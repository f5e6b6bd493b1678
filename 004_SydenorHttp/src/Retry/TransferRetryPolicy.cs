using System;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using PeldaRia.Logging;

namespace Sydenor.Http.Retry
{
    /// <summary>
    /// Runs a transfer again while its result is transient, up to RetryCount extra attempts, waiting
    /// DelayGenerator(attempt) before each retry. Attempt state lives on the instance, so one policy
    /// must not run two transfers at once.
    /// </summary>
    public abstract class TransferRetryPolicy<TResult> where TResult : class
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Attempt n waits 2^(n-1) seconds: 1 s, 2 s, 4 s...; attempt 0 (the first try) waits none.
        /// </summary>
        public static readonly Func<int, TimeSpan> ExpDelayGenerator = attempt
            => attempt < 1
                ? TimeSpan.Zero
                : TimeSpan.FromSeconds(1 << (attempt - 1));

        /// <summary>
        /// Attempt n waits n seconds.
        /// </summary>
        public static readonly Func<int, TimeSpan> LinearDelayGenerator = attempt
            => attempt < 0
                ? TimeSpan.Zero
                : TimeSpan.FromSeconds(attempt);

        protected TransferRetryPolicy(int retryCount, Func<int, TimeSpan> delayGenerator)
        {
            if (retryCount < 1)
            {
                throw new ArgumentException(
                    $"Retry count must be bigger then zero - passed value [{retryCount}]",
                    nameof(retryCount));
            }

            RetryCount = retryCount;
            DelayGenerator = delayGenerator ?? throw new ArgumentNullException(nameof(delayGenerator));
        }

        protected abstract string TransferName { get; }

        protected abstract bool IsTransient(TResult result);

        protected abstract TResult CreateCancelledResult();

        private int FiredAttempts { get; set; }
        private int RetryCount { get; }
        private Func<int, TimeSpan> DelayGenerator { get; }

        /// <summary>
        /// The handler gets the attempt index (0 for the first try). With RetryCount 3 it runs at most
        /// four times. A cancelled wait ends with the cancelled result instead of throwing; the last
        /// handler result is returned as it is.
        /// </summary>
        public async Task<TResult> SendRequest(Func<int, CancellationToken, Task<TResult>> requestHandler,
            CancellationToken token)
        {
            TResult result = null;

            while (FiredAttempts <= RetryCount)
            {
                if (FiredAttempts > 0)
                {
                    try
                    {
                        await WaitForRetry(FiredAttempts, token);
                    }
                    catch (Exception e)
                    {
                        Log.Info(e,
                            "{Transfer} cancelled when waiting for next attempt under retry policy control. " +
                            "Fired Attempts - [{FiredAttempts}]", TransferName, FiredAttempts);
                        result = CreateCancelledResult();
                        break;
                    }
                }

                result = await requestHandler(FiredAttempts, token);

                if (!IsTransient(result))
                {
                    break;
                }

                Log.Info(
                    "{Transfer} ended with a transient result -> will retry after delay based on retry policy. " +
                    "Fired Attempts - [{FiredAttempts}]", TransferName, FiredAttempts);
                FiredAttempts += 1;
            }

            if (IsTransient(result))
            {
                Log.Info("{Transfer} failed after {FiredAttempts} attempts", TransferName, FiredAttempts);
            }

            // Resets the counter so the next SendRequest starts fresh.
            FiredAttempts = 0;

            // The loop always runs once, so a null here is the handler's own result (the uploader's
            // attempts answer null for success).
            return result;
        }

        private async Task WaitForRetry(int attempt, CancellationToken token)
        {
            var waitTimeSpan = DelayGenerator(attempt);
            if (waitTimeSpan != TimeSpan.Zero)
            {
                await Task.Delay(waitTimeSpan, token);
            }
        }
    }
}
