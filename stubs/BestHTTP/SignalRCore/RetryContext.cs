// Stand-in for BestHTTP.SignalRCore.RetryContext (BestHTTP): what a reconnect policy is told
// about the reconnect so far.
using System;

namespace BestHTTP.SignalRCore
{
    public struct RetryContext
    {
        /// <summary>
        /// Reconnect attempts made so far in this reconnect.
        /// </summary>
        public uint PreviousRetryCount;

        public TimeSpan ElapsedTime;

        /// <summary>
        /// Why the connection was lost.
        /// </summary>
        public string RetryReason;
    }
}
