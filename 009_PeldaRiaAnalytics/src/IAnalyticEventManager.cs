using PeldaRia.Analytics.Common;

namespace PeldaRia.Analytics
{
    /// <summary>
    /// Creates the collectors that events and contexts are built with.
    /// </summary>
    public interface IAnalyticEventManager
    {
        IAnalyticEventDataCollector CreateEventDataCollector(string eventName);

        /// <summary>
        /// A typed event collector, initialised for its EventName.
        /// </summary>
        T CreateEventDataCollector<T>() where T : BaseGenericAnalyticsEventDataCollector, new();

        /// <summary>
        /// A typed context collector, initialised for its ContextName.
        /// </summary>
        T CreateContextDataCollector<T>() where T : BaseGenericAnalyticsContextDataCollector, new();

        /// <summary>
        /// Registers the reason the named event failed, attached to that event when it is sent.
        /// </summary>
        void RegisterEventFailedContext(string eventName, string reason);
    }
}
