// Stand-in for SnowplowTracker.Enums.HttpMethod (the Snowplow tracker, not served on NuGet): how an
// emitter sends events; POST sends them in batches as one JSON body.
namespace SnowplowTracker.Enums
{
    public enum HttpMethod
    {
        POST
    }
}
