using System;

namespace PeldaRia.Analytics.Common
{
    /// <summary>
    /// Base of the typed context collectors: a subclass names its context and adds With methods
    /// that write to DataCollector. The event manager creates it and calls Init with the collector
    /// for ContextName.
    /// </summary>
    public abstract class BaseGenericAnalyticsContextDataCollector
    {
        public abstract string ContextName { get; }

        protected IAnalyticContextDataCollector DataCollector { get; private set; }

        public virtual void Init(IAnalyticContextDataCollector contextDataCollector)
        {
            DataCollector = contextDataCollector ?? throw new ArgumentNullException(nameof(contextDataCollector));
        }

        public virtual void Register()
        {
            DataCollector.Register();
        }
    }
}
