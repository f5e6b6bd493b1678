/*
 * Builds and sends the activity_performance event, version 2-0-0, for one training session.
 * Callers chain setters that write parameters into the inherited DataCollector.
 * WithTrainingSessionId sets the event's unique id from the Guid, WithFpsData writes five
 * frame-rate duration buckets, and WithAutoQualityData writes the automatic graphics quality
 * counters. SendAsync forwards to the base send only when the collector holds parameters, so an
 * event with nothing set is dropped.
 */
namespace Sydenor.Backend.Training.Analytics
{
    using System;
    using System.Threading.Tasks;
    using global::PeldaRia.Analytics.Common;
    using global::PeldaRia.Analytics;
    using global::PeldaRia.Maths;
    using JetBrains.Annotations;

    [UsedImplicitly]
    public class ActivityPerformanceEventDataCollector : BaseGenericAnalyticsEventDataCollector
    {
        public override string EventName => "activity_performance";

        public override async Task SendAsync()
        {
            if (DataCollector.HasParams)
            {
                await base.SendAsync();
            }
        }

        public override void Init(IAnalyticEventDataCollector eventDataCollector)
        {
            base.Init(eventDataCollector);
            DataCollector.WithVersion("2-0-0");
        }

        public ActivityPerformanceEventDataCollector WithLagsCount(int lagsCount)
        {
            DataCollector.WithParameterValue("lags_count", lagsCount);
            return this;
        }

        public ActivityPerformanceEventDataCollector WithTrainingSessionId(Guid trainingSessionId)
        {
            DataCollector.WithUniqueId(trainingSessionId.ToString());
            return this;
        }

        public ActivityPerformanceEventDataCollector WithFpsData(TrainingAnalyticsFpsData fpsData)
        {
            // A null fps object still writes all five buckets, as zeros, so the event carries the
            // same fps keys in both branches.
            if (fpsData == null)
            {
                DataCollector.WithParameterValue("fps_0_10_duration", 0)
                    .WithParameterValue("fps_10_20_duration", 0)
                    .WithParameterValue("fps_20_25_duration", 0)
                    .WithParameterValue("fps_25_30_duration", 0)
                    .WithParameterValue("fps_30_inf_duration", 0);
            }
            else
            {
                // Each field of TrainingAnalyticsFpsData maps to one bucket and is passed through
                // RountToInt before it is stored.
                DataCollector.WithParameterValue("fps_0_10_duration", fpsData.From0To10Duration.RountToInt())
                    .WithParameterValue("fps_10_20_duration", fpsData.From10To20Duration.RountToInt())
                    .WithParameterValue("fps_20_25_duration", fpsData.From20To25Duration.RountToInt())
                    .WithParameterValue("fps_25_30_duration", fpsData.From25To30Duration.RountToInt())
                    .WithParameterValue("fps_30_inf_duration", fpsData.From30ToInfDuration.RountToInt());
            }

            return this;
        }

        public ActivityPerformanceEventDataCollector WithAutoQualityData(IGraphicsQualityStatus graphicsQualityStatus)
        {
            if (graphicsQualityStatus.HasAutoQualityAnalyzedData())
            {
                // When analyzed data exists, the change count is written even if the durations
                // below are not.
                DataCollector.WithParameterValue("auto_quality_change_count", graphicsQualityStatus.AutoQualityChangeCount);
                var data = graphicsQualityStatus.AutoQualityDurations;
                // Only the first five durations are used. A null array, or one shorter than five,
                // writes no duration keys at all, whereas the else branch writes them as zeros.
                if (data is {Length: >= 5})
                {
                    DataCollector.WithParameterValue("auto_quality_0_duration", data[0].RountToInt())
                        .WithParameterValue("auto_quality_1_duration", data[1].RountToInt())
                        .WithParameterValue("auto_quality_2_duration", data[2].RountToInt())
                        .WithParameterValue("auto_quality_3_duration", data[3].RountToInt())
                        .WithParameterValue("auto_quality_4_duration", data[4].RountToInt());
                }
            }
            else
            {
                DataCollector.WithParameterValue("auto_quality_change_count", 0)
                    .WithParameterValue("auto_quality_0_duration", 0)
                    .WithParameterValue("auto_quality_1_duration", 0)
                    .WithParameterValue("auto_quality_2_duration", 0)
                    .WithParameterValue("auto_quality_3_duration", 0)
                    .WithParameterValue("auto_quality_4_duration", 0);
            }

            return this;
        }
    }
}
