/*
 * Sends two kinds of performance analytics for a training session: video playback performance and
 * overall activity frame-rate performance. For video, it first registers a player-specific context
 * collector filled from the player's playback stats, then sends the video performance event built
 * from the frame-rate monitor's result. Both methods catch every exception and log it as a
 * warning, so callers never see a failure.
 */
namespace Sydenor.UI.Sys.RemoteAnalytics.Basic
{
    using System;
    using System.Threading.Tasks;
    using Backend.Training.Analytics;
    using Caliburn.Micro;
    using JetBrains.Annotations;
    using global::PeldaRia.Logging;
    using NLog;
    using global::PeldaRia.Analytics;
    using global::PeldaRia.Analytics.Common;
    using global::PeldaRia.Video.SXPlayer;
    using Training.Monitoring;

    [UsedImplicitly]
    public class PerformanceAnalyticsManager: IPerformanceAnalyticsManager
    {
        readonly IAnalyticEventManager analyticEventManager;
        private static readonly ILogger Log = SydenorLogger.GetLogger();


        public PerformanceAnalyticsManager(IAnalyticEventManager analyticEventManager)
        {
            this.analyticEventManager = analyticEventManager;
        }

        /// <summary>
        /// Does nothing when either the player data or the frame-rate monitor is null. The context
        /// is registered before the event is sent.
        /// </summary>
        public async Task SendVideoPerformanceAnalyticsAsync(ITrainingFrameRateMonitoring frameRateMonitoring, IVideoPlayerAnalyticsData videoPlayer, Guid trainingSessionId)
        {
            try
            {
                if (videoPlayer != null)
                {
                    if (frameRateMonitoring != null)
                    {
                        // The two type checks are independent. A player that is neither SXPlayer
                        // nor AvrPlayer gets no context, but the event below is still sent.
                        if(videoPlayer.VideoPlayer is SXPlayer sxPlayer)
                        {
                            // The Sx collector is restricted to "activity_video_performance"
                            // events in its Init. Its Register skips registration when no
                            // parameter was written.
                            analyticEventManager.
                                CreateContextDataCollector<SxVideoPlayerDataContextCollector>().
                                WithSeekCount(sxPlayer.PlaybackStats.SeekCount).
                                WithBufferingCount(sxPlayer.PlaybackStats.BufferingCount).
                                WithBufferingTime(sxPlayer.PlaybackStats.BufferingTotalTime).
                                WithBuffering1SCount(sxPlayer.PlaybackStats.BufferingFrom1ToInfCount).
                                WithBuffering1STime(sxPlayer.PlaybackStats.BufferingFrom1ToInfTotalTime).
                                WithReadPacketTimeouts(sxPlayer.PlaybackStats.ReadPacketTimeoutCount).
                                Register();

                            Log.Info("Performance | Video | {@SxPlayerStats}", sxPlayer.PlaybackStats);
                        }
                        if(videoPlayer.VideoPlayer is AvrPlayer avrPlayer)
                        {
                           // Same pattern as the SX branch, with a larger set of stats, including
                           // quality-change failure counters.
                           analyticEventManager.
                                CreateContextDataCollector<AvrVideoPlayerDataContextCollector>().
                                WithTrackCount(avrPlayer.PlaybackStats.TrackCount).
                                WithPlaybackTime(avrPlayer.PlaybackStats.PlaybackTime).
                                WithSeekCount(avrPlayer.PlaybackStats.SeekCount).
                                WithBufferingCount(avrPlayer.PlaybackStats.BufferingCount).
                                WithBufferingTime(avrPlayer.PlaybackStats.BufferingTotalTime).
                                WithBuffering1SCount(avrPlayer.PlaybackStats.BufferingFrom1ToInfCount).
                                WithBuffering1STime(avrPlayer.PlaybackStats.BufferingFrom1ToInfTotalTime).
                                WithReadPacketTimeouts(avrPlayer.PlaybackStats.ReadPacketTimeoutCount).
                                WithLoadPacketCount(avrPlayer.PlaybackStats.LoadPacketCount).
                                WithDecodeFrameCount(avrPlayer.PlaybackStats.DecodeFrameCount).
                                WithRenderFrameCount(avrPlayer.PlaybackStats.RenderFrameCount).
                                WithPlaybackTimes(avrPlayer.PlaybackStats.PlaybackTimes).
                                WithTrackSwitchCount(avrPlayer.PlaybackStats.TrackSwitchCount).
                                WithIncreaseQualityPacketCountFailedCount(avrPlayer.PlaybackStats.IncreaseQualityPacketCountFailedCount).
                                WithIncreaseQualityPacketLoadingSpeedFailedCount(avrPlayer.PlaybackStats.IncreaseQualityPacketLoadingSpeedFailedCount).
                                WithChangeQualityReadFrameFailedCount(avrPlayer.PlaybackStats.ChangeQualityReadFrameFailedCount).
                                WithChangeQualitySendPacketFailedCount(avrPlayer.PlaybackStats.ChangeQualitySendPacketFailedCount).
                                WithChangeQualityReceiveFrameFailedCount(avrPlayer.PlaybackStats.ChangeQualityReceiveFrameFailedCount).
                                Register();

                            Log.Info("Performance | Video | {@AvrPlayerStats}", avrPlayer.PlaybackStats);
                        }
                        
                        // The monitor's result is read only after the context has been registered.
                        // Both the result and the player name are reused in the log line below.
                        VideoPerformanceData videoPerformanceData = frameRateMonitoring.GetResult();
                        string videoPlayerName = videoPlayer.Name;

                        await analyticEventManager.
                            CreateEventDataCollector<ActivityVideoPerformanceEventDataCollector>().
                            WithTrainingSessionId(trainingSessionId).
                            WithMonitoringData(videoPerformanceData).
                            WithVideoPlayerName(videoPlayerName).
                            SendAsync();

                        Log.Info("Performance | Video | {VideoPlayerName} | {@VideoPlayer}", videoPlayerName, videoPerformanceData);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in the stats reads, registration or send ends up here. The exception
                // stays inside this method.
                Log.Warn(ex, "Video performance can not be send, because: {Cause}", ex.Message);
            }
        }
        /// <summary>
        /// A null analyticsData or monitor throws NullReferenceException, which is caught below and
        /// logged as a warning.
        /// </summary>
        public async Task SendActivityPerformanceEventAsync(ITrainingFrameRateMonitoring trainingFrameRateMonitoring, IPerformanceAnalyticData analyticsData, Guid trainingSessionId)
        {
            try
            {
                var data = analyticsData.GetTrainingFpsData();
                var status = analyticsData.GetGraphicsQualityStatus();
                await analyticEventManager.
                CreateEventDataCollector<ActivityPerformanceEventDataCollector>().
                    WithFpsData(data).
                    WithTrainingSessionId(trainingSessionId).
                    WithAutoQualityData(status).
                    WithLagsCount(trainingFrameRateMonitoring.LagsCount).
                    SendAsync();

                // Logs the five FPS-band durations, the auto-quality data and the lag count in one
                // anonymous object. Because this runs after the send, it is skipped when the send
                // throws.
                Log.Info("Performance | Activity | {@ActivityPerformance}", new
                {
                    data.From0To10Duration,
                    data.From10To20Duration,
                    data.From20To25Duration,
                    data.From25To30Duration,
                    data.From30ToInfDuration,
                    AutoQualityDurations = status.AutoQualityDurations,
                    AutoQualityChangeCount = status.AutoQualityChangeCount,
                    trainingFrameRateMonitoring.LagsCount
                });
            }
            catch (Exception ex)
            {
                Log.Warn(ex, "activity performance can not be send, becouse: {Cause}",ex.Message);
            }

        }
    }
}
