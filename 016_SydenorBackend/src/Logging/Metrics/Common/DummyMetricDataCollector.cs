/*
 * No-op IMetricDataCollector: every member does nothing, and DummyMetricManager hands it out in
 * place of a real collector.
 */
namespace Sydenor.Backend.Logging.Metrics.Common
{
    // ReSharper disable UnusedParameter.Global
    public class DummyMetricDataCollector : IMetricDataCollector
    {
        public void Dispose() { }

        /// <summary>
        /// Accepts the dependencies but ignores them.
        /// </summary>
        public void Init(ILoggingMetadataManager metricTagsManager,
                         IMetricSender metricDataSender) { }

        public void Append(double value) { }
        public void Update() { }
        public void Send() { }
    }
}
