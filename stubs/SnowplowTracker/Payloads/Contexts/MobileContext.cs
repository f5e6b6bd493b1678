// Stand-in for SnowplowTracker.Payloads.Contexts.MobileContext (the Snowplow tracker, not served on
// NuGet): the device context of a phone or tablet, in the Iglu schema mobile_context.
using System.Collections.Generic;

namespace SnowplowTracker.Payloads.Contexts
{
    public class MobileContext : IContext
    {
        private const string Schema = "iglu:com.snowplowanalytics.snowplow/mobile_context/jsonschema/1-0-1";
        private readonly Dictionary<string, object> data = new Dictionary<string, object>();

        public MobileContext SetOsType(string osType) => Set("osType", osType);

        public MobileContext SetOsVersion(string osVersion) => Set("osVersion", osVersion);

        public MobileContext SetDeviceModel(string deviceModel) => Set("deviceModel", deviceModel);

        public MobileContext SetDeviceManufacturer(string deviceManufacturer) => Set("deviceManufacturer", deviceManufacturer);

        public MobileContext SetAndroidIdfa(string androidIdfa) => Set("androidIdfa", androidIdfa);

        public MobileContext SetAppleIdfv(string appleIdfv) => Set("appleIdfv", appleIdfv);

        /// <summary>
        /// Build returns the context unchecked here, while the Snowplow tracker's Build rejects a
        /// context that lacks its required fields.
        /// </summary>
        public IContext Build() => this;

        public SelfDescribingJson GetJson() => new SelfDescribingJson(Schema, data);

        private MobileContext Set(string key, object value)
        {
            data[key] = value;
            return this;
        }
    }
}
