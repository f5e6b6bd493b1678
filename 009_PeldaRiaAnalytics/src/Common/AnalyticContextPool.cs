/*
 * Reuses AnalyticContext objects through a thread-safe bag: Get takes a pooled one or creates one,
 * and Return clears it and puts it back.
 */
using System.Collections.Concurrent;
using JetBrains.Annotations;
using PeldaRia.Analytics.Model;

namespace PeldaRia.Analytics.Common
{
    [UsedImplicitly]
    public class AnalyticContextPool : IAnalyticContextPool
    {
        private readonly ConcurrentBag<AnalyticContext> pool = new ConcurrentBag<AnalyticContext>();

        public AnalyticContext Get()
        {
            // An empty pool yields a fresh context, so Get never returns null.
            return pool.TryTake(out var context) ? context : new AnalyticContext();
        }

        /// <summary>
        /// The context is emptied before it is kept for reuse.
        /// </summary>
        public void Return(AnalyticContext context)
        {
            if (context == null)
            {
                return;
            }

            // Clearing first means the next Get sees no values left from an earlier use.
            context.Name = null;
            context.Version = null;
            context.Parameters.Clear();
            context.ApplyForEvents.Clear();
            pool.Add(context);
        }
    }
}
