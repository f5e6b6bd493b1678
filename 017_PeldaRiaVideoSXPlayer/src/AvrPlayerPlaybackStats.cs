// Stand-in for the SXPlayer plug-in's AVR playback statistics; with no decoder only the seeks and
// the track count are counted, the rest stay at zero.
using System;

namespace PeldaRia.Video.SXPlayer
{
    public class AvrPlayerPlaybackStats : SXPlayerPlaybackStats
    {
        public int TrackCount { get; set; }
        public double PlaybackTime { get; set; }
        public int LoadPacketCount { get; set; }
        public int DecodeFrameCount { get; set; }
        public int RenderFrameCount { get; set; }
        public double[] PlaybackTimes { get; set; } = Array.Empty<double>();
        public int TrackSwitchCount { get; set; }
        public int IncreaseQualityPacketCountFailedCount { get; set; }
        public int IncreaseQualityPacketLoadingSpeedFailedCount { get; set; }
        public int ChangeQualityReadFrameFailedCount { get; set; }
        public int ChangeQualitySendPacketFailedCount { get; set; }
        public int ChangeQualityReceiveFrameFailedCount { get; set; }
    }
}
