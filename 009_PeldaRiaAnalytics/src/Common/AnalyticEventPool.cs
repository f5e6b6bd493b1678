/*
 * Recycles AnalyticEvent instances across threads: Get takes any pooled event, or makes a new one
 * when the bag is empty, and Return clears an event and puts it back for a later Get.
 */
using System.Collections.Concurrent;
using JetBrains.Annotations;
using PeldaRia.Analytics.Model;

namespace PeldaRia.Analytics.Common
{
    [UsedImplicitly]
    public class AnalyticEventPool : IAnalyticEventPool
    {
        private readonly ConcurrentBag<AnalyticEvent> pool = new ConcurrentBag<AnalyticEvent>();

        public AnalyticEvent Get()
        {
            // The bag keeps no order, so which returned event comes back is not fixed.
            return pool.TryTake(out var ae) ? ae : new AnalyticEvent();
        }

        /// <summary>
        /// The event is emptied before it is kept for reuse.
        /// </summary>
        public void Return(AnalyticEvent ae)
        {
            if (ae == null)
            {
                return;
            }

            ae.Name = null;
            ae.Version = null;
            ae.Parameters.Clear();
            pool.Add(ae);
        }
    }
}
