/*
 * Accepts each rider update and discards it, so no runtime metrics are recorded.
 */
using Sydenor.Backend.Training.Riders;

namespace Sydenor.Backend.Multiplayer.Metrics.Dummy
{
    public class DummyRuntimeDataMetrics : IRuntimeDataMetrics
    {
        public void RiderUpdated(NetRider rider)
        {
        }
    }
}
