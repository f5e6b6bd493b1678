/*
 * Base for performance-test gauges: it prefixes the series name and uses zero intervals. Its empty
 * Update means values only arrive through direct Append calls. With intervals of zero, a second
 * sample in the same Unix second is dropped, and each second accepted point sends the batch, so
 * points ship in pairs.
 */
using Sydenor.Backend.Logging.Datadog.V2.Model;
using Sydenor.Backend.Logging.Metrics.Common;

namespace Sydenor.Backend.Logging.Metrics.PerformanceTest
{
    public class BasePerformanceTestMetricCollector : BaseMetricDataCollector
    {
        private const string NamePrefix = "sydenor.ar.performance-test.";

        protected BasePerformanceTestMetricCollector(ILoggingMetadataManager metricTagsManager,
                                              IMetricSender metricDataSender,
                                              string name,
                                              string unit)
            : base(metricTagsManager,
                metricDataSender,
                NamePrefix + name,
                MetricSeriesType.Gauge,
                System.TimeSpan.Zero,
                System.TimeSpan.Zero,
                unit)
        {
        }

        /// <summary>
        /// No periodic sampling; callers supply values via Append.
        /// </summary>
        public override void Update()
        {
        }
    }
}
