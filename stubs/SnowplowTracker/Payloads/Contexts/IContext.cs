// Stand-in for SnowplowTracker.Payloads.Contexts.IContext (the Snowplow tracker, not served on
// NuGet): a context attached to an event, as self-describing JSON.
namespace SnowplowTracker.Payloads.Contexts
{
    public interface IContext
    {
        SelfDescribingJson GetJson();
    }
}
