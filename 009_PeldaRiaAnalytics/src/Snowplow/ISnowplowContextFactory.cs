using System.Collections.Generic;
using PeldaRia.Analytics.Model;
using SnowplowTracker.Payloads.Contexts;

namespace PeldaRia.Analytics.Snowplow
{
    /// <summary>
    /// Holds the contexts attached to Snowplow events.
    /// </summary>
    public interface ISnowplowContextFactory
    {
        /// <summary>
        /// The registered contexts that apply to the event, then the fixed ones, as a new list.
        /// </summary>
        List<IContext> GetCustomContext(string eventName);

        void RegisterContext(AnalyticContext context);

        void UnregisterContext(string contextName);
    }
}
