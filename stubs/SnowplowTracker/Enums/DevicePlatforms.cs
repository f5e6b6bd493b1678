// Stand-in for SnowplowTracker.Enums.DevicePlatforms (the Snowplow tracker, not served on NuGet):
// the kind of device the events come from, sent as the tracker protocol's platform code.
namespace SnowplowTracker.Enums
{
    public enum DevicePlatforms
    {
        Mobile,
        ConnectedTV,
        Desktop,
        General
    }

    internal static class DevicePlatformsExtension
    {
        // The "p" field of the tracker protocol.
        internal static string ToProtocolValue(this DevicePlatforms platform)
        {
            return platform switch
            {
                DevicePlatforms.Mobile => "mob",
                DevicePlatforms.ConnectedTV => "tv",
                DevicePlatforms.Desktop => "pc",
                _ => "app"
            };
        }
    }
}
