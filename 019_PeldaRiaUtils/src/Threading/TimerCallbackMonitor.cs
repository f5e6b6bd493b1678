/*
 * Wraps a timer callback so that overlapping ticks are dropped instead of running concurrently.
 * The implicit conversion lets an instance be passed wherever a TimerCallback is expected.
 */
using System;
using System.Threading;

namespace PeldaRia.Utils.Threading
{
    public class TimerCallbackMonitor
    {
        protected TimerCallback Callback { get; }
        
        public TimerCallbackMonitor(TimerCallback callback)
        {
            Callback = callback ?? throw new ArgumentNullException(nameof(callback), "Callback can not be null");
        }
        
        public void Invoke(object state)
        {
            // Skip callback if previous not finished
            if (!Monitor.TryEnter(this))
            {
                return;
            }

            try
            {
                // Monitor is reentrant, so a call from inside the callback on the same thread
                // still runs; only ticks on other threads are skipped.
                InvokeCallbackInternal(state);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        public static implicit operator TimerCallback(TimerCallbackMonitor m) => m.Invoke;
        
        /// <summary>
        /// Subclasses override this to change where the callback runs, and the lock in Invoke is
        /// held for its whole duration.
        /// </summary>
        protected virtual void InvokeCallbackInternal(object state)
        {
            Callback(state);
        }
    }
}
