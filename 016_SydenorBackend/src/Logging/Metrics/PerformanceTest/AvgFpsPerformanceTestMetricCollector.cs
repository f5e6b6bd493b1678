/*
 * Performance-test gauge named sydenor.ar.performance-test.avgFps in fps. Its Update is empty, so
 * values arrive only through Append.
 */
using Sydenor.Backend.Logging.Metrics.Common;

namespace Sydenor.Backend.Logging.Metrics.PerformanceTest
{
    public class AvgFpsPerformanceTestMetricCollector : BasePerformanceTestMetricCollector
    {
        private const string Name = "avgFps";
        private const string Unit = "fps";

        public AvgFpsPerformanceTestMetricCollector(ILoggingMetadataManager metricTagsManager,
                                                    IMetricSender metricDataSender)
            : base(metricTagsManager, metricDataSender, Name, Unit) { }
    }
}
