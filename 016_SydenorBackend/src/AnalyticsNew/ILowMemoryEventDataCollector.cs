
/*
 * Declares a two-step collector: WithCollectedData returns the collector, then Send.
 */
namespace Sydenor.Backend.AnalyticsNew
{
    public interface ILowMemoryEventDataCollector
    {
        public ILowMemoryEventDataCollector WithCollectedData();
        public void Send();

    }
}
