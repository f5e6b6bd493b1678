using System;

namespace Sydenor.Backend.Utils
{
    /// <summary>
    /// Runs an action once a fixed delay has passed since it was last armed; arming again restarts
    /// the delay, and Cancel drops the pending run.
    /// </summary>
    internal sealed class SettleTimer
    {
        private readonly TimeSpan settleDelay;
        private readonly Action onSettled;
        private readonly ScheduledCallback callback;

        public SettleTimer(string name, Func<object> logContext, TimeSpan settleDelay, Action onSettled)
        {
            this.settleDelay = settleDelay;
            this.onSettled = onSettled;
            callback = new ScheduledCallback(name, logContext);
        }

        public bool IsPending => callback.IsScheduled;

        public void Arm()
        {
            callback.Schedule(settleDelay, onSettled);
        }

        public void Cancel()
        {
            callback.Cancel();
        }
    }
}
