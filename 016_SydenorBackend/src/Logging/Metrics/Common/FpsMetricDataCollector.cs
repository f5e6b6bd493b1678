/*
 * Samples an IFpsCounter into the "sydenor.ar.fps" Rate series, with a 1 s minimum spacing and a
 * 30 s batch span inherited from BaseMetricDataCollector.
 */
using JetBrains.Annotations;
using Sydenor.Backend.Logging.Datadog.V2.Model;
using PeldaRia.Utils.Performance;
using System;

namespace Sydenor.Backend.Logging.Metrics.Common
{
    [UsedImplicitly]
    public class FpsMetricDataCollector : BaseMetricDataCollector
    {
        private const string Name = "sydenor.ar.fps";
        private const string Unit = "fps";

        private readonly IFpsCounter fpsCounter;

        public FpsMetricDataCollector(ILoggingMetadataManager metricTagsManager,
                                      IMetricSender metricDataSender,
                                      IFpsCounter fpsCounter)
            : base(metricTagsManager,
                metricDataSender,
                Name,
                MetricSeriesType.Rate,
                TimeSpan.FromSeconds(1),
                TimeSpan.FromSeconds(30),
                Unit)
        {
            this.fpsCounter = fpsCounter ?? throw new ArgumentNullException(nameof(fpsCounter));
        }

        public override void Update()
        {
            // Only frames whose index is a multiple of 10 offer a sample. At 60 fps that is about
            // 6 per second, and Append drops most of them because of the 1 s spacing.
            if (fpsCounter.FrameIndex % 10 == 0)
            {
                Append(fpsCounter.Fps);
            }
        }
    }
}
