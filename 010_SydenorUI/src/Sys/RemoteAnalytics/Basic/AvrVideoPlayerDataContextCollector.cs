/*
 * Video player context collector. After Init it marks its data as applying to the activity video
 * performance event at version 2-0-0. Each fluent setter then writes one named playback or
 * decoding metric into DataCollector and returns this for chaining. Register passes on to the base
 * only once at least one parameter has been written, so an untouched collector registers nothing.
 */
using JetBrains.Annotations;
using PeldaRia.Analytics;
using PeldaRia.Analytics.Common;
using PeldaRia.Analytics.Model;

namespace Sydenor.UI.Sys.RemoteAnalytics.Basic
{
    [UsedImplicitly]
    public class AvrVideoPlayerDataContextCollector : BaseGenericAnalyticsContextDataCollector
    {
        public override string ContextName => "video_player_context";

        public override void Init(IAnalyticContextDataCollector contextDataCollector)
        {
            // The base is initialised before DataCollector is set up with its target event and
            // version.
            base.Init(contextDataCollector);
            DataCollector
                .WithApplyFor("activity_video_performance")
                .WithVersion("2-0-0");
        }

        /// <summary>
        /// The new modifier hides any inherited member with the same signature and returns the
        /// concrete type, so chained calls stay on this class. Every setter below follows the same
        /// pattern with its own parameter key.
        /// </summary>
        public new AvrVideoPlayerDataContextCollector WithChangeQualityReceiveFrameFailedCount(int count)
        {
            DataCollector.WithParameterValue("change_quality_receive_frame_failed_count", count);
            return this;
        }

        public new AvrVideoPlayerDataContextCollector WithChangeQualitySendPacketFailedCount(int count)
        {
            DataCollector.WithParameterValue("change_quality_send_packet_failed_count", count);
            return this;
        }

        public new AvrVideoPlayerDataContextCollector WithChangeQualityReadFrameFailedCount(int count)
        {
            DataCollector.WithParameterValue("change_quality_read_frame_failed_count", count);
            return this;
        }

        public new AvrVideoPlayerDataContextCollector WithIncreaseQualityPacketLoadingSpeedFailedCount(int count)
        {
            DataCollector.WithParameterValue("increase_quality_packet_loading_speed_failed_count", count);
            return this;
        }

        public new AvrVideoPlayerDataContextCollector WithIncreaseQualityPacketCountFailedCount(int count)
        {
            DataCollector.WithParameterValue("increase_quality_packet_count_failed_count", count);
            return this;
        }

        public new AvrVideoPlayerDataContextCollector WithTrackSwitchCount(int count)
        {
            DataCollector.WithParameterValue("track_switch_count", count);
            return this;
        }

        /// <summary>
        /// Writes four fixed duration parameters, one for each quality index from 0 to 3, so the
        /// event always carries all four keys.
        /// </summary>
        public new AvrVideoPlayerDataContextCollector WithPlaybackTimes(double[] times)
        {
            // Missing entries become 0. For times {12.5, 3.0}, quality 0 gets 12.5, quality 1 gets
            // 3.0, and qualities 2 and 3 get 0. A null array gives 0 for all four, and entries
            // past index 3 are never read.
            double GetTime(int index)
            {
                if (times == null) return 0;
                if (index >= times.Length) return 0;
                return times[index];
            }

            DataCollector.WithParameterValue("video_quality_0_duration", GetTime(0));
            DataCollector.WithParameterValue("video_quality_1_duration", GetTime(1));
            DataCollector.WithParameterValue("video_quality_2_duration", GetTime(2));
            DataCollector.WithParameterValue("video_quality_3_duration", GetTime(3));
            return this;
        }

        public new AvrVideoPlayerDataContextCollector WithRenderFrameCount(int count)
        {
            DataCollector.WithParameterValue("render_frame_count", count);
            return this;
        }

        public new AvrVideoPlayerDataContextCollector WithDecodeFrameCount(int count)
        {
            DataCollector.WithParameterValue("decode_frame_count", count);
            return this;
        }

        public new AvrVideoPlayerDataContextCollector WithLoadPacketCount(int count)
        {
            DataCollector.WithParameterValue("load_packet_count", count);
            return this;
        }

        public new AvrVideoPlayerDataContextCollector WithReadPacketTimeouts(int count)
        {
            DataCollector.WithParameterValue("read_packet_timeouts", count);
            return this;
        }

        /// <summary>
        /// Stored under buffering1s_time, a key separate from the buffering_time written by
        /// WithBufferingTime.
        /// </summary>
        public new AvrVideoPlayerDataContextCollector WithBuffering1STime(double time)
        {
            DataCollector.WithParameterValue("buffering1s_time", time);
            return this;
        }

        public new AvrVideoPlayerDataContextCollector WithBuffering1SCount(int count)
        {
            DataCollector.WithParameterValue("buffering1s_count", count);
            return this;
        }

        public new AvrVideoPlayerDataContextCollector WithBufferingTime(double time)
        {
            DataCollector.WithParameterValue("buffering_time", time);
            return this;
        }

        public new AvrVideoPlayerDataContextCollector WithBufferingCount(int count)
        {
            DataCollector.WithParameterValue("buffering_count", count);
            return this;
        }

        public new AvrVideoPlayerDataContextCollector WithSeekCount(int count)
        {
            DataCollector.WithParameterValue("seek_count", count);
            return this;
        }

        /// <summary>
        /// playback_time is a single value, separate from the per-quality durations set by
        /// WithPlaybackTimes.
        /// </summary>
        public new AvrVideoPlayerDataContextCollector WithPlaybackTime(double time)
        {
            DataCollector.WithParameterValue("playback_time", time);
            return this;
        }

        public new AvrVideoPlayerDataContextCollector WithTrackCount(int count)
        {
            DataCollector.WithParameterValue("track_count", count);
            return this;
        }

        public override void Register()
        {
            // If no parameter has been written, base.Register is never called and the context
            // stays unregistered.
            if (DataCollector.HasParams)
            {
                base.Register();
            }
        }
    }
}
