using System.Collections.Generic;
using System.Threading.Tasks;
using PeldaRia.Analytics.Model;

namespace PeldaRia.Analytics.Common.EventSink
{
    /// <summary>
    /// Publishes nowhere: each event only goes back to the pool. Used when no analytics service
    /// could be set up.
    /// </summary>
    public class DummyAnalyticEventPublisher : IAnalyticEventPublisher
    {
        private readonly IAnalyticEventPool eventPool;

        public DummyAnalyticEventPublisher(IAnalyticEventPool eventPool)
        {
            this.eventPool = eventPool;
        }

        public Task<bool> PublishAsync(AnalyticEvent ae)
        {
            eventPool.Return(ae);
            return Task.FromResult(true);
        }

        public Task<bool> PublishAllAsync(IEnumerable<AnalyticEvent> events)
        {
            foreach (var ae in events)
            {
                eventPool.Return(ae);
            }

            return Task.FromResult(true);
        }

        public void Dispose()
        {
        }
    }
}
