// Stand-in for SnowplowTracker.Enums.HttpProtocol (the Snowplow tracker, not served on NuGet): the
// scheme an emitter uses for a collector address given without one.
namespace SnowplowTracker.Enums
{
    public enum HttpProtocol
    {
        HTTP,
        HTTPS
    }
}
