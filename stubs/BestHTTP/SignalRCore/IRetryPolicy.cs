// Stand-in for BestHTTP.SignalRCore.IRetryPolicy (BestHTTP): decides the delay before each
// reconnect attempt; null stops reconnecting.
using System;

namespace BestHTTP.SignalRCore
{
    public interface IRetryPolicy
    {
        TimeSpan? GetNextRetryDelay(RetryContext context);
    }
}
