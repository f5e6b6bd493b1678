using System;

namespace MPCommon.Clients
{
    /// <summary>
    /// Decides whether a throttled message may go out: it is due once the timeout has passed since
    /// the window was last started.
    /// </summary>
    public class TimeOutDecision
    {
        private readonly TimeSpan timeout;
        private DateTime? windowStart;

        public TimeOutDecision(TimeSpan timeout)
        {
            this.timeout = timeout;
        }

        /// <summary>
        /// True when a message should be sent now.
        /// </summary>
        public bool IsTimeOut => windowStart == null || DateTime.UtcNow - windowStart.Value >= timeout;

        /// <summary>
        /// Makes the next message due at once.
        /// </summary>
        public void Set() => windowStart = null;

        /// <summary>
        /// Starts a new window now, so nothing is due until the timeout has passed.
        /// </summary>
        public void Reset() => windowStart = DateTime.UtcNow;

        /// <summary>
        /// Returns true and starts a new window when due; otherwise false.
        /// </summary>
        public bool CheckAndSet()
        {
            if (!IsTimeOut) return false;
            Reset();
            return true;
        }
    }
}
