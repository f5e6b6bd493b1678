/*
 * Builds and sends the activity_video_performance event, version 1-0-1, describing video playback
 * during a training. Each With method writes one named parameter into the inherited DataCollector
 * and returns this for chaining. WithMonitoringData fans a VideoPerformanceData snapshot out to
 * twelve of those setters, and WithTrainingSessionId sets the unique id from the session Guid.
 * Values are stored as given, with no rounding or capping. SendAsync skips the base send when no
 * parameter has been written.
 */
namespace Sydenor.Backend.Training.Analytics
{
    using System;
    using global::PeldaRia.Analytics.Common;
    using global::PeldaRia.Analytics;
    using JetBrains.Annotations;

    [UsedImplicitly]
    public class ActivityVideoPerformanceEventDataCollector : BaseGenericAnalyticsEventDataCollector
    {
        public override string EventName => "activity_video_performance";

        public override void Init(IAnalyticEventDataCollector eventDataCollector)
        {
            base.Init(eventDataCollector);
            DataCollector.WithVersion("1-0-1");
        }

        public ActivityVideoPerformanceEventDataCollector WithHwAccelerationDisabled(bool disabled)
        {
            DataCollector.WithParameterValue("hw_acceleration_disabled", disabled);
            return this;
        }

        public ActivityVideoPerformanceEventDataCollector WithVideoGeneration(int generation)
        {
            DataCollector.WithParameterValue("video_generation", generation);
            return this;
        }

        /// <summary>
        /// The fps value is taken as a string and stored unchanged, not as a number.
        /// </summary>
        public ActivityVideoPerformanceEventDataCollector WithVideoFps(string fps)
        {
            DataCollector.WithParameterValue("video_fps", fps);
            return this;
        }

        public ActivityVideoPerformanceEventDataCollector WithVideoIsDownloaded(bool downloaded)
        {
            DataCollector.WithParameterValue("video_is_downloaded", downloaded);
            return this;
        }

        public ActivityVideoPerformanceEventDataCollector WithVideoFailedLoading(bool failed)
        {
            DataCollector.WithParameterValue("video_failed_loading", failed);
            return this;
        }

        public ActivityVideoPerformanceEventDataCollector WithDuration(double duration)
        {
            // The key is duration_second. WithMonitoringData passes the TotalSeconds of the
            // snapshot's Duration here, so fractional seconds are kept.
            DataCollector.WithParameterValue("duration_second", duration);
            return this;
        }

        public ActivityVideoPerformanceEventDataCollector WithVideoPlayerName(string name)
        {
            DataCollector.WithParameterValue("video_player_name", name);
            return this;
        }

        public ActivityVideoPerformanceEventDataCollector WithVideoStart(double startSecond)
        {
            // Stored under video_start_second; WithMonitoringData passes VideoLoad.TotalSeconds
            // here.
            DataCollector.WithParameterValue("video_start_second", startSecond);
            return this;
        }

        public ActivityVideoPerformanceEventDataCollector WithVideoDelayedCount(int count)
        {
            DataCollector.WithParameterValue("video_delayed_count", count);
            return this;
        }

        public ActivityVideoPerformanceEventDataCollector WithVideoUniqueDelayedCount(int count)
        {
            DataCollector.WithParameterValue("video_unique_delayed_count", count);
            return this;
        }

        public ActivityVideoPerformanceEventDataCollector WithVideoUniqueDelayedCachedCount(int count)
        {
            DataCollector.WithParameterValue("video_unique_delayed_cached_count", count);
            return this;
        }

        public ActivityVideoPerformanceEventDataCollector WithVideoDelayedCachedCount(int count)
        {
            DataCollector.WithParameterValue("video_delayed_cached_count", count);
            return this;
        }

        public ActivityVideoPerformanceEventDataCollector WithVideoUniqueFreezedCount(int count)
        {
            DataCollector.WithParameterValue("video_unique_freezed_count", count);
            return this;
        }

        /// <summary>
        /// Writes every video parameter of this event except video_player_name, which has to be set
        /// separately through WithVideoPlayerName.
        /// </summary>
        public ActivityVideoPerformanceEventDataCollector WithMonitoringData(VideoPerformanceData data)
        {
            return WithDuration(data.Duration.TotalSeconds)
                .WithVideoStart(data.VideoLoad.TotalSeconds)
                .WithVideoDelayedCount(data.VideoDelayedCount)
                .WithVideoUniqueFreezedCount(data.VideoUniqueFreezedCount)
                .WithVideoFailedLoading(data.VideoFailedLoading)
                .WithVideoIsDownloaded(data.VideoIsDownloaded)
                .WithHwAccelerationDisabled(data.HwAccelerationDisabled)
                .WithVideoGeneration(data.VideoGeneration)
                .WithVideoFps(data.VideoFps)
                .WithVideoDelayedCachedCount(data.VideoDelayedCachedCount)
                .WithVideoUniqueDelayedCachedCount(data.VideoUniqueDelayedCachedCount)
                .WithVideoUniqueDelayedCount(data.VideoUniqueDelayedCount);
        }

        public ActivityVideoPerformanceEventDataCollector WithTrainingSessionId(Guid trainingSessionId)
        {
            // The Guid's default ToString form, 32 hex digits with hyphens, becomes the event's
            // unique id, in the same way as in ActivityPerformanceEventDataCollector.
            DataCollector.WithUniqueId(trainingSessionId.ToString());
            return this;
        }

        public override async System.Threading.Tasks.Task SendAsync()
        {
            // Same guard as the performance event: with no parameter written, the task completes
            // without calling the base send.
            if (DataCollector.HasParams)
            {
                await base.SendAsync();
            }
        }
    }
}
