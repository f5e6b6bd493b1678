// Stand-in for SnowplowTracker.Storage.InMemoryEventStore (the Snowplow tracker, not served on
// NuGet): keeps events in memory only, at most the given number; past that the oldest goes.
using System.Collections.Generic;
using System.Linq;

namespace SnowplowTracker.Storage
{
    public class InMemoryEventStore : IStore
    {
        private readonly int maxEvents;
        private readonly LinkedList<KeyValuePair<long, string>> events = new LinkedList<KeyValuePair<long, string>>();
        private long nextId;

        public InMemoryEventStore(int maxEvents)
        {
            this.maxEvents = maxEvents;
        }

        public int Count
        {
            get
            {
                lock (events)
                {
                    return events.Count;
                }
            }
        }

        public void AddEvent(string payload)
        {
            lock (events)
            {
                events.AddLast(new KeyValuePair<long, string>(++nextId, payload));
                while (events.Count > maxEvents)
                    events.RemoveFirst();
            }
        }

        public List<KeyValuePair<long, string>> GetEvents(int count)
        {
            lock (events)
            {
                return events.Take(count).ToList();
            }
        }

        public void DeleteEvents(IEnumerable<long> ids)
        {
            var idSet = new HashSet<long>(ids);
            lock (events)
            {
                var node = events.First;
                while (node != null)
                {
                    var next = node.Next;
                    if (idSet.Contains(node.Value.Key))
                        events.Remove(node);
                    node = next;
                }
            }
        }
    }
}
