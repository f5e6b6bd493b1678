/*
 * Takes one metric series per call and returns nothing.
 */
using Sydenor.Backend.Logging.Datadog.V2.Model;

namespace Sydenor.Backend.Logging.Metrics
{
    public interface IMetricSender
    {
        void SendMetric(MetricsSeriesData metric);
    }
}
