using System;
using System.Threading.Tasks;

namespace PeldaRia.Analytics.Common
{
    /// <summary>
    /// Base of the typed event collectors: a subclass names its event and adds With methods that
    /// write to DataCollector. The event manager creates it and calls Init with the collector for
    /// EventName.
    /// </summary>
    public abstract class BaseGenericAnalyticsEventDataCollector
    {
        public abstract string EventName { get; }

        protected IAnalyticEventDataCollector DataCollector { get; private set; }

        public virtual void Init(IAnalyticEventDataCollector eventDataCollector)
        {
            DataCollector = eventDataCollector ?? throw new ArgumentNullException(nameof(eventDataCollector));
        }

        public virtual Task SendAsync()
        {
            return DataCollector.SendAsync();
        }
    }
}
