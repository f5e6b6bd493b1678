/*
 * Performance-test gauge named sydenor.ar.performance-test.lags with unit "lags"; its behaviour
 * comes entirely from BasePerformanceTestMetricCollector.
 */
using Sydenor.Backend.Logging.Metrics.Common;

namespace Sydenor.Backend.Logging.Metrics.PerformanceTest
{
    public class LagsPerformanceTestMetricCollector : BasePerformanceTestMetricCollector
    {
        private const string Name = "lags";
        private const string Unit = "lags";

        public LagsPerformanceTestMetricCollector(ILoggingMetadataManager metricTagsManager,
                                                       IMetricSender metricDataSender)
            : base(metricTagsManager, metricDataSender, Name, Unit) { }
    }
}
