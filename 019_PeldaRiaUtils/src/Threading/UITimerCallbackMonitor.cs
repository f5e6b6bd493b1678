/*
 * Runs the timer callback on the UI thread through Caliburn.Micro and keeps the base class's
 * skip-if-busy behaviour.
 */
using System.Threading;
using Caliburn.Micro;

namespace PeldaRia.Utils.Threading
{
    public class UITimerCallbackMonitor : TimerCallbackMonitor
    {
        public UITimerCallbackMonitor(TimerCallback callback) : base(callback)
        {
        }
        
        protected override void InvokeCallbackInternal(object state)
        {
            Execute.OnUIThread(() => Callback(state));
        }
    }
}
