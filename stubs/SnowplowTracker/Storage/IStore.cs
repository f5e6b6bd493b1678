// Stand-in for the event store of SnowplowTracker.Storage (the Snowplow tracker, not served on
// NuGet): where an emitter keeps events until the collector has taken them.
using System.Collections.Generic;

namespace SnowplowTracker.Storage
{
    public interface IStore
    {
        void AddEvent(string payload);

        // The oldest events, at most count of them, with the ids to delete them by.
        List<KeyValuePair<long, string>> GetEvents(int count);

        void DeleteEvents(IEnumerable<long> ids);

        int Count { get; }
    }
}
