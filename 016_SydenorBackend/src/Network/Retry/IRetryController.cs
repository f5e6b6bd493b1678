using System;

namespace Sydenor.Backend.Network.Retry
{
    /// <summary>
    /// Stateful over a single retry sequence; CurrentAttempt starts at its initial count and grows
    /// on each successful NextAttempt.
    /// </summary>
    public interface IRetryController : IDisposable
    {
        /// <summary>
        /// Returns whether next retry attempt count is allowed and nextDelay until that attempt can be fired.
        /// Also sets CurrentAttempt to CurrentAttempt + 1 when call succeeds.
        /// </summary>
        /// <param name="delay">Time until the new attempt can be fired.</param>
        /// <returns>True if next attempt can be fired, otherwise false if no attempts left.</returns>
        bool NextAttempt(out TimeSpan delay);
        
        /// <summary>
        /// Shows the attempt count so far.
        /// </summary>
        int CurrentAttempt { get; }
    }
}
