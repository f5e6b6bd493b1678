// Stand-in for SnowplowTracker.Payloads.Contexts.GenericContext (the Snowplow tracker, not served on
// NuGet): a context of any schema, built from key-value pairs.
using System.Collections.Generic;

namespace SnowplowTracker.Payloads.Contexts
{
    public class GenericContext : IContext
    {
        private readonly Dictionary<string, object> data = new Dictionary<string, object>();
        private string schema;

        public GenericContext SetSchema(string schema)
        {
            this.schema = schema;
            return this;
        }

        public GenericContext Add(string key, object value)
        {
            data[key] = value;
            return this;
        }

        public GenericContext AddDict(Dictionary<string, object> values)
        {
            foreach (var pair in values)
                data[pair.Key] = pair.Value;
            return this;
        }

        public IContext Build() => this;

        public SelfDescribingJson GetJson() => new SelfDescribingJson(schema, data);
    }
}
