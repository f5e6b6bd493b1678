/*
 * Performance-test gauge named sydenor.ar.performance-test.maxTotalMemory in bytes; its behaviour
 * comes entirely from BasePerformanceTestMetricCollector.
 */
using Sydenor.Backend.Logging.Metrics.Common;

namespace Sydenor.Backend.Logging.Metrics.PerformanceTest
{
    public class MaxTotalMemoryPerformanceTestMetricCollector : BasePerformanceTestMetricCollector
    {
        private const string Name = "maxTotalMemory";
        private const string Unit = "bytes";

        public MaxTotalMemoryPerformanceTestMetricCollector(ILoggingMetadataManager metricTagsManager,
                                                            IMetricSender metricDataSender)
            : base(metricTagsManager, metricDataSender, Name, Unit) { }
    }
}
