// Stand-in for SnowplowTracker.Events.IEvent (the Snowplow tracker, not served on NuGet): an event
// the tracker can track: its own fields of the tracker protocol and its contexts.
using System.Collections.Generic;
using SnowplowTracker.Payloads.Contexts;

namespace SnowplowTracker.Events
{
    public interface IEvent
    {
        // The event's fields (type, id, time, data), the data Base64 encoded or plain.
        Dictionary<string, string> GetPayload(bool base64Encoded);

        List<IContext> GetContexts();
    }
}
