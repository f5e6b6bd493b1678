// Stand-in for SnowplowTracker.Subject (the Snowplow tracker, not served on NuGet): who the events
// are about; its fields go into every event the tracker sends while it is set.
using System.Collections.Generic;

namespace SnowplowTracker
{
    public class Subject
    {
        private readonly Dictionary<string, string> fields = new Dictionary<string, string>();

        public void SetUserId(string userId) => Set("uid", userId);

        public void SetLanguage(string language) => Set("lang", language);

        public void SetDomainUserId(string domainUserId) => Set("duid", domainUserId);

        internal IReadOnlyDictionary<string, string> Fields => fields;

        private void Set(string key, string value)
        {
            if (string.IsNullOrEmpty(value))
                fields.Remove(key);
            else
                fields[key] = value;
        }
    }
}
