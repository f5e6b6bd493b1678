// Stand-in for SnowplowTracker.Emitters.IEmitter (the Snowplow tracker, not served on NuGet): takes
// tracked events and sends them to the collector.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SnowplowTracker.Emitters
{
    public interface IEmitter
    {
        // Starts sending in the background.
        void Start();

        // Stops sending; events not yet sent stay in the store.
        void Stop();

        void Add(Dictionary<string, string> payload);

        // Sends all stored events now; completes when the collector has taken them or refused.
        Task FlushAsync();
    }
}
