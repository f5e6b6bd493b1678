/*
 * Acts as a metrics manager that records nothing: it always returns one shared no-op runtime
 * statistics object, and polling does nothing.
 */
namespace Sydenor.Backend.Multiplayer.Metrics.Dummy
{
    public class DummyMultiplayerMetricsManager : IMultiplayerMetricsManager
    {
        private static readonly DummyRuntimeDataMetrics DummyRuntimeDataMetrics = new DummyRuntimeDataMetrics();

        public IRuntimeDataMetrics CreateRuntimeDataStatistics()
        {
            return DummyRuntimeDataMetrics;
        }

        public void PollRuntimeData(int netRidersCount)
        {
            
        }
    }
}
