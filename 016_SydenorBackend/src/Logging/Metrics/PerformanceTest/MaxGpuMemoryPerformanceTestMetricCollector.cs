/*
 * Performance-test gauge named sydenor.ar.performance-test.maxGpuMemory in bytes; its behaviour
 * comes entirely from BasePerformanceTestMetricCollector.
 */
using Sydenor.Backend.Logging.Metrics.Common;

namespace Sydenor.Backend.Logging.Metrics.PerformanceTest
{
    public class MaxGpuMemoryPerformanceTestMetricCollector : BasePerformanceTestMetricCollector
    {
        private const string Name = "maxGpuMemory";
        private const string Unit = "bytes";

        public MaxGpuMemoryPerformanceTestMetricCollector(ILoggingMetadataManager metricTagsManager,
                                                          IMetricSender metricDataSender)
            : base(metricTagsManager, metricDataSender, Name, Unit) { }
    }
}
