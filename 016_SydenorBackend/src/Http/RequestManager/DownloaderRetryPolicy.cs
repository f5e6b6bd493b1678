/*
 * Repeats a download request while its result counts as transient, waiting between attempts for a
 * delay computed from the attempt number, for up to RetryCount retries after the first attempt.
 * The attempt counter is instance state that is reset at the end of each SendRequest, so one
 * instance serves one request at a time. A cancelled wait ends the loop with a cancelled result.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Sydenor.Backend.Settings;
using PeldaRia.Logging;

namespace Sydenor.Backend.Http.RequestManager
{
    public class DownloaderRetryPolicy
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Attempt 0 gives no delay, but SendRequest first calls this with attempt 1, so the first
        /// retry waits 1 s.
        /// </summary>
        public static readonly Func<int, TimeSpan> ExpDelayGenerator = attempt
            => attempt < 1
                ? TimeSpan.Zero
                : TimeSpan.FromSeconds(1 << (attempt - 1)); // 1 s, 2 s, 4 s, 8 s, 16 s, 32 s...

        /// <summary>
        /// SendRequest passes 1 or more, so the first retry waits 1 s rather than the 0 s listed
        /// for attempt 0.
        /// </summary>
        public static readonly Func<int, TimeSpan> LinearDelayGenerator = attempt
            => attempt < 0
                ? TimeSpan.Zero
                : TimeSpan.FromSeconds(attempt); // 0 s, 1 s, 2 s, 3 s, 4 s, 5 s, 6 s, 7 s...

        public DownloaderRetryPolicy(int retryCount, Func<int, TimeSpan> delayGenerator)
        {
            // retryCount counts retries beyond the first attempt, so a value of 1 allows two
            // requests in total.
            if (retryCount < 1)
            {
                throw new ArgumentException(
                    $"Retry count must be bigger then zero - passe value [{retryCount}]",
                    nameof(retryCount));
            }

            RetryCount = retryCount;
            DelayGenerator = delayGenerator ?? throw new ArgumentNullException(nameof(delayGenerator));
        }

        private static bool IsTransient(DownloaderResult result)
        {
            switch (result.Status)
            {
                case DownloaderResultStatus.HttpError:
                    // Under HttpError, a missing status code counts as transient, as do the listed
                    // codes; other codes such as 404 end the retries at once.
                    if (result.ErrorCode is null
                        or HttpStatusCode.BadRequest
                        or HttpStatusCode.RequestTimeout
                        or HttpStatusCode.Conflict
                        or HttpStatusCode.Gone
                        or HttpStatusCode.InternalServerError
                        or HttpStatusCode.BadGateway
                        or HttpStatusCode.ServiceUnavailable
                        or HttpStatusCode.GatewayTimeout)
                    {
                        return true;
                    }

                    return false;
                case DownloaderResultStatus.NetworkIOError: return true;
            }

            // Any status other than HttpError or NetworkIOError is final.
            return false;
        }

        public async Task<DownloaderResult> SendRequest(Func<int, CancellationToken, Task<DownloaderResult>> requestHandler, CancellationToken token)
        {
            DownloaderResult result = null;

            // With RetryCount 3, attempts 0 through 3 run, which is at most four requests; after
            // the fourth transient result FiredAttempts is 4 and the loop ends.
            while (FiredAttempts <= RetryCount)
            {
                if (FiredAttempts > 0)
                {
                    try
                    {
                        // Task.Delay throws when the token is cancelled, and the catch turns this
                        // into a cancelled result instead of letting the exception propagate.
                        await WaitForRetry(FiredAttempts, token);
                    }
                    catch (Exception e)
                    {
                        Log.Info(e,
                            "Request cancelled when waiting for next attempt under retry policy control. " +
                            "Fired Attempts - [{FiredAttempts}]", FiredAttempts);
                        result = DownloaderResult.CreateCancelled();
                        break;
                    }
                }

                // The handler receives the current attempt index, which starts at 0.
                result = await requestHandler(FiredAttempts, token);

                if (IsTransient(result))
                {
                    Log.Info(
                        "Request end with result transient -> will retry after delay based on retry policy. " +
                        "Fired Attempts - [{FiredAttempts}]", FiredAttempts);

                    FiredAttempts += 1;
                }
                else
                {
                    if (Log.IsDebugEnabled && AppConfig.DebugLog.DebugHttp)
                        Log.Debug(
                            "Request end with result that is not transient -> skipping retry attempts. " +
                            "Fired Attempts - [{FiredAttempts}]", FiredAttempts);

                    break;
                }
            }

            // A transient result here means every allowed attempt was used up.
            if (IsTransient(result))
            {
                Log.Info("Request failed after {FiredAttempts} attempts", FiredAttempts);
            }

            // Reset so that the next call starts again at attempt 0.
            FiredAttempts = 0;

            return result ?? DownloaderResult.CreateCancelled();
        }

        private async Task WaitForRetry(int attempt, CancellationToken token)
        {
            var waitTimeSpan = DelayGenerator(attempt);
            if (waitTimeSpan != TimeSpan.Zero)
            {
                await Task.Delay(waitTimeSpan, token);
            }
        }

        private int FiredAttempts { get; set; }
        private int RetryCount { get; }
        private Func<int, TimeSpan> DelayGenerator { get; }
    }
}
