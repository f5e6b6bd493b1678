/*
 * Plain data holder for video playback metrics: durations, delay, cached-delay and freeze
 * counters, a load failure flag, download and hardware acceleration flags, video generation and
 * frame rate. It has no behaviour, and every value is set by callers.
 */
using System;

namespace Sydenor.Backend.Training.Analytics
{
    public class VideoPerformanceData
    {
        public TimeSpan Duration { get; set; }

        public TimeSpan VideoLoad { get; set; }

        public int VideoDelayedCount { get; set; }

        public int VideoUniqueFreezedCount { get; set; }

        public bool VideoFailedLoading { get; set; }

        public bool VideoIsDownloaded { get; set; }

        public bool HwAccelerationDisabled { get; set; }

        public int VideoGeneration { get; set; }

        public string VideoFps { get; set; }

        public int VideoDelayedCachedCount { get; set; }

        public int VideoUniqueDelayedCachedCount { get; set; }

        public int VideoUniqueDelayedCount { get; set; }
    }
}
