using System;
using BestHTTP.SignalRCore;

namespace Sydenor.Backend.Network.SignalR.SignalRProvider
{
    /// <inheritdoc />
    public class SignalRDefaultRetryPolicy : IRetryPolicy
    {
        /// <summary>
        /// Max count of retry
        /// </summary>
        private const int MaxCount = 10;
        
        /// <summary>
        /// Retry counter
        /// </summary>
        private int count;
        
        /// <summary>
        /// Delay between retries
        /// </summary>
        private TimeSpan delay = TimeSpan.FromMilliseconds(500);
        
        /// <inheritdoc />
        public TimeSpan? GetNextRetryDelay(RetryContext context)
        {
            // The counter resets at the start of each reconnect episode, so every disconnect
            // gets up to ten delays.
            if (context.PreviousRetryCount == 0)
            {
                count = 0;
            }

            if (count >= MaxCount)
            {
                return null;
            }
            
            count++;

            // Delays grow linearly from zero: 0, 500, 1000 ms up to 4500 ms on the tenth attempt.
            return new TimeSpan(delay.Ticks * (count - 1));
        }
    }
}
