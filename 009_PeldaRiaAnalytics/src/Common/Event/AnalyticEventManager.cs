/*
 * Creates plain and typed collectors that are wired back to this manager, and turns an event
 * collector's data into a pooled AnalyticEvent for the publisher. A typed collector is built with
 * its parameterless constructor, then given an inner collector for the name it reports. Events
 * with unique-id parts are first checked against a thread-safe set of sent keys, which lasts as
 * long as the manager.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Annotations;
using NLog;
using PeldaRia.Logging;

namespace PeldaRia.Analytics.Common.Event
{
    /// <summary>
    /// Creates the event and context collectors and sends their events to the publisher. Without a
    /// publisher (no analytics service configured) events are dropped.
    /// </summary>
    [UsedImplicitly]
    public class AnalyticEventManager : IAnalyticEventManager
    {
        private const string EventFailedContextName = "event_failed_context";
        private const string EventFailedReasonParameter = "reason";

        private static readonly ILogger AnalyticsLog = SydenorLogger.GetLogger("Analytics");

        private readonly IAnalyticEventPool eventPool;
        private readonly IAnalyticContextPool contextPool;
        private readonly IAnalyticDataRegistration dataRegistration;
        private readonly IAnalyticEventPublisher eventPublisher;

        /// <summary>
        /// Keys (event name and unique id parts) of the events with a unique id sent so far.
        /// </summary>
        private readonly ConcurrentDictionary<string, bool> sentUniqueEvents = new ConcurrentDictionary<string, bool>();

        public AnalyticEventManager(IAnalyticEventPool eventPool, IAnalyticContextPool contextPool,
            IAnalyticDataRegistration dataRegistration, IAnalyticEventPublisher eventPublisher)
        {
            this.eventPool = eventPool;
            this.contextPool = contextPool;
            this.dataRegistration = dataRegistration;
            this.eventPublisher = eventPublisher;
        }

        public IAnalyticEventDataCollector CreateEventDataCollector(string eventName)
        {
            return new AnalyticEventDataCollector(eventName, this);
        }

        public T CreateEventDataCollector<T>() where T : BaseGenericAnalyticsEventDataCollector, new()
        {
            var collector = new T();
            // EventName is read from the new instance before Init, so it must not depend on Init
            // having run.
            collector.Init(CreateEventDataCollector(collector.EventName));
            return collector;
        }

        public T CreateContextDataCollector<T>() where T : BaseGenericAnalyticsContextDataCollector, new()
        {
            var collector = new T();
            collector.Init(new AnalyticContextDataCollector(collector.ContextName, contextPool, dataRegistration));
            return collector;
        }

        public void RegisterEventFailedContext(string eventName, string reason)
        {
            // This registers at once under the fixed context name, limited to the named event.
            // Every event shares that name, so a failure registered for one event replaces the
            // failure context of any other event.
            new AnalyticContextDataCollector(EventFailedContextName, contextPool, dataRegistration)
                .WithApplyFor(eventName)
                .WithParameterValue(EventFailedReasonParameter, reason)
                .Register();
        }

        internal async Task SendAsync(string eventName, string version, IReadOnlyList<string> uniqueIdParts,
            Dictionary<string, object> parameters)
        {
            if (uniqueIdParts.Count > 0)
            {
                // Example: event "login" with parts "u1" and "ios" gives the key "login/u1/ios".
                var uniqueKey = eventName + "/" + string.Join("/", uniqueIdParts);
                // The key is marked before publishing. It counts as sent even when no publisher is
                // set, and two concurrent sends with the same key publish only once.
                if (!sentUniqueEvents.TryAdd(uniqueKey, true))
                {
                    AnalyticsLog.Debug("Event {Key} was already sent", uniqueKey);
                    return;
                }
            }

            var ae = eventPool.Get();
            ae.Name = eventName;
            ae.Version = version;
            foreach (var parameter in parameters)
            {
                ae.Parameters[parameter.Key] = parameter.Value;
            }

            // With no publisher, the filled event goes straight back to the pool. Otherwise the
            // publisher owns it and returns it once it is published.
            if (eventPublisher == null)
            {
                eventPool.Return(ae);
                return;
            }

            await eventPublisher.PublishAsync(ae).ConfigureAwait(false);
        }
    }
}
