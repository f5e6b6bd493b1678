/*
 * Collects SX video player playback stats as named parameters of the "video_player_context"
 * analytics context. Init limits the context to "activity_video_performance" events. Each With
 * method returns this so that calls can be chained, and Register only registers when at least one
 * parameter was written.
 */
namespace Sydenor.UI.Sys.RemoteAnalytics.Basic
{
    using Caliburn.Micro;
    using JetBrains.Annotations;
    using global::PeldaRia.Logging;
    using NLog;
    using global::PeldaRia.Analytics;
    using global::PeldaRia.Analytics.Common;
    using global::PeldaRia.Analytics.Model;

    [UsedImplicitly]
    public class SxVideoPlayerDataContextCollector : BaseGenericAnalyticsContextDataCollector
    {
        public override string ContextName => "video_player_context";
        /// <summary>
        /// Base initialization runs first, then the apply-for restriction is added to
        /// DataCollector.
        /// </summary>
        public override void Init(IAnalyticContextDataCollector contextDataCollector)
        {
            base.Init(contextDataCollector);
            DataCollector.WithApplyFor("activity_video_performance");
        }
        /// <summary>
        /// Parameter names such as "read_packet_timeouts" are the keys sent with the context, so
        /// renaming one changes the reported data.
        /// </summary>
        public SxVideoPlayerDataContextCollector WithReadPacketTimeouts(int times)
        {
            DataCollector.WithParameterValue("read_packet_timeouts", times);
            return this;
        }
        /// <summary>
        /// Times are passed as double and counts as int, matching the PlaybackStats members passed
        /// in by the manager.
        /// </summary>
        public SxVideoPlayerDataContextCollector WithBuffering1STime(double time)
        {
            DataCollector.WithParameterValue("buffering1s_time", time);
            return this;
        }
        public SxVideoPlayerDataContextCollector WithBuffering1SCount(int count)
        {
            DataCollector.WithParameterValue("buffering1s_count", count);
            return this;
        }
        public SxVideoPlayerDataContextCollector WithBufferingTime(double time)
        {
            DataCollector.WithParameterValue("buffering_time", time);
            return this;
        }
        public SxVideoPlayerDataContextCollector WithBufferingCount(int count)
        {
            DataCollector.WithParameterValue("buffering_count", count);
            return this;
        }
        public SxVideoPlayerDataContextCollector WithSeekCount(int count)
        {
            DataCollector.WithParameterValue("seek_count", count);
            return this;
        }
        public override void Register()
        {
            // Registration is skipped when no With method was called, so an empty context is never
            // attached to events.
            if(DataCollector.HasParams)
            {
                base.Register();
            }
        }
    }
}
