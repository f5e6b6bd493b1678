// Stand-in for SnowplowTracker.Payloads.SelfDescribingJson (the Snowplow tracker, not served on
// NuGet): data with the schema that describes it, {"schema": ..., "data": ...}.
using System.Collections.Generic;

namespace SnowplowTracker.Payloads
{
    public class SelfDescribingJson
    {
        public SelfDescribingJson(string schema, object data)
        {
            Schema = schema;
            Data = data;
        }

        public string Schema { get; }

        public object Data { get; }

        public Dictionary<string, object> GetDictionary()
        {
            return new Dictionary<string, object> { ["schema"] = Schema, ["data"] = Data };
        }

        public override string ToString() => PayloadJson.Serialize(GetDictionary());
    }
}
