// Stand-in for SnowplowTracker.Payloads.Contexts.DesktopContext (the Snowplow tracker, not served on
// NuGet): the device context of a desktop computer, in the Iglu schema desktop_context.
using System.Collections.Generic;

namespace SnowplowTracker.Payloads.Contexts
{
    /// <summary>
    /// Setters overwrite their key and return this context; Build returns it as is, and GetJson
    /// wraps the fields in the schema.
    /// </summary>
    public class DesktopContext : IContext
    {
        private const string Schema = "iglu:com.snowplowanalytics.snowplow/desktop_context/jsonschema/1-0-0";
        private readonly Dictionary<string, object> data = new Dictionary<string, object>();

        public DesktopContext SetOsType(string osType) => Set("osType", osType);

        public DesktopContext SetOsVersion(string osVersion) => Set("osVersion", osVersion);

        public DesktopContext SetOsIs64Bit(bool is64Bit) => Set("osIs64Bit", is64Bit);

        public DesktopContext SetDeviceManufacturer(string deviceManufacturer) => Set("deviceManufacturer", deviceManufacturer);

        public DesktopContext SetDeviceModel(string deviceModel) => Set("deviceModel", deviceModel);

        public DesktopContext SetDeviceProcessorCount(int count) => Set("deviceProcessorCount", count);

        public IContext Build() => this;

        public SelfDescribingJson GetJson() => new SelfDescribingJson(Schema, data);

        private DesktopContext Set(string key, object value)
        {
            data[key] = value;
            return this;
        }
    }
}
