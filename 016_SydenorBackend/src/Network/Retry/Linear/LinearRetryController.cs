/*
 * Counts retry attempts for one caller and returns itself to its owning policy's pool on disposal,
 * with the delay growing linearly by attempt index.
 */
using System;

namespace Sydenor.Backend.Network.Retry.Linear
{
    public class LinearRetryController : IRetryController
    {
        readonly TimeSpan baseDelay;
        readonly uint maxAttempts;
        readonly LinearRetryPolicy retryPolicy;

        public LinearRetryController(TimeSpan baseDelay, uint maxAttempts, LinearRetryPolicy retryPolicy)
        {
            this.baseDelay = baseDelay;
            this.maxAttempts = maxAttempts;
            this.retryPolicy = retryPolicy;
        }

        public void Dispose()
        {
            CurrentAttempt = 0;
            retryPolicy.ReturnBack(this);
        }

        /// <summary>
        /// With base delay 2s and three attempts, calls yield true with 0s, 2s and 4s, then false,
        /// which also resets the counter for reuse.
        /// </summary>
        public bool NextAttempt(out TimeSpan delay)
        {
            if (CurrentAttempt < maxAttempts)
            {
                delay = baseDelay * CurrentAttempt;
                ++CurrentAttempt;
                return true;
            }

            CurrentAttempt = 0;
            delay = TimeSpan.Zero;
            return false;
        }

        public int CurrentAttempt { get; private set; } = 0;
    }
}
