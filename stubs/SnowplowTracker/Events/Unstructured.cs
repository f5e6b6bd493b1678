// Stand-in for SnowplowTracker.Events.Unstructured (the Snowplow tracker, not served on NuGet): a
// self-describing event ("ue"), whose data names its own schema.
using System;
using System.Collections.Generic;
using SnowplowTracker.Payloads;
using SnowplowTracker.Payloads.Contexts;

namespace SnowplowTracker.Events
{
    /// <summary>
    /// The event's id and creation time are fixed when the object is made, so every GetPayload call
    /// on one object gives the same eid and dtm.
    /// </summary>
    public class Unstructured : IEvent
    {
        private const string UnstructEventSchema = "iglu:com.snowplowanalytics.snowplow/unstruct_event/jsonschema/1-0-0";

        private readonly string eventId = Guid.NewGuid().ToString();
        private readonly long timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        private List<IContext> customContexts = new List<IContext>();
        private SelfDescribingJson eventData;

        public Unstructured SetCustomContext(List<IContext> contexts)
        {
            customContexts = contexts ?? new List<IContext>();
            return this;
        }

        public Unstructured SetEventData(SelfDescribingJson data)
        {
            eventData = data;
            return this;
        }

        public List<IContext> GetContexts() => customContexts;

        public Dictionary<string, string> GetPayload(bool base64Encoded)
        {
            if (eventData == null)
                throw new InvalidOperationException("An unstructured event needs its event data");

            var envelope = PayloadJson.Serialize(new SelfDescribingJson(UnstructEventSchema, eventData.GetDictionary()).GetDictionary());
            return new Dictionary<string, string>
            {
                ["e"] = "ue",
                ["eid"] = eventId,
                ["dtm"] = timestamp.ToString(),
                [base64Encoded ? "ue_px" : "ue_pr"] = base64Encoded ? PayloadJson.Base64Url(envelope) : envelope
            };
        }
    }
}
