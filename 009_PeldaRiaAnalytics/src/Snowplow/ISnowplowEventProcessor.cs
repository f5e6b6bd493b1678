using PeldaRia.Analytics.Model;
using SnowplowTracker.Events;

namespace PeldaRia.Analytics.Snowplow
{
    /// <summary>
    /// Turns an analytic event into the Snowplow event to track; null tracks nothing.
    /// </summary>
    public interface ISnowplowEventProcessor
    {
        IEvent Process(AnalyticEvent ae);
    }
}
