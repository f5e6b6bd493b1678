/*
 * Watches how closely video playback keeps up with the rider during a ride and feeds frame and lag
 * measurers. The per-frame CheckFrameRate(RouteVideo, bool) checks that the video, player,
 * renderer and rider exist, and notes when the video texture first appears. It also records a
 * frame in LagMeasurer and FpsMeasurer, or resets their timing after a jump, and works out whether
 * the packet cache is low. It then calls the throttled overload, which at most once per
 * measureInterval compares the current frame with the expected one and counts delays and freezes.
 * Finish stores player details for GetResult, and the FpsMeasurer lives only between
 * InitFpsMeasurer and DisposeFpsMeasurer.
 */
using PeldaRia.UI.Performance.FpsMeasurer;
using System;
using System.Collections.Generic;
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.Logging.Metrics.Common;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Training.Analytics;
using Sydenor.UI.Sys.Video;
using PeldaRia.Configurations;
using PeldaRia.Logging;
using PeldaRia.Utils;
using PeldaRia.Utils.Clocks;
using PeldaRia.Video;
using PeldaRia.Video.SXPlayer;

namespace Sydenor.UI.Training.Monitoring
{
    /// <summary>
    /// Implements the frame rate monitoring and storing measured values during exercise.
    /// The information is taken from the video.
    /// </summary>
    public class TrainingFrameRateMonitoring : ITrainingFrameRateMonitoring
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Debug messages need both the NLog debug level and the video monitoring debug switch in
        /// AppConfig.
        /// </summary>
        private static bool Debug => Log.IsDebugEnabled && AppConfig.DebugLog.DebugVideoMonitoring;

        public List<FpsInfo> ContinuousMetrics => fpsMeasurer?.InfoList;

        /// <summary>
        /// Builds a fresh snapshot on each read. Values fall back to zero when a measurer is
        /// missing, and Lags comes from the LagMeasurer rather than the FpsMeasurer.
        /// </summary>
        public FpsInfo OverallMetrics => new FpsInfo
        {
            Fps = fpsMeasurer?.AvgFps ?? 0d,
            MainThreadMs = fpsMeasurer?.AvgMainThreadMs ?? 0d,
            RenderThreadMs = fpsMeasurer?.AvgRenderThreadMs ?? 0d,
            GpuMs = fpsMeasurer?.AvgGpuMs ?? 0d,
            WaitForPresentMs = fpsMeasurer?.AvgWaitForPresentMs ?? 0d,
            Lags = lagMeasurer?.LagsCount ?? 0,
            GcCollectionCount = fpsMeasurer?.TotalGcCollections ?? 0,
            GpuMemory = fpsMeasurer?.MaxGpuMemory ?? 0,
            TotalMemory = fpsMeasurer?.MaxTotalMemory ?? 0,
            TotalUsedMemory = fpsMeasurer?.MaxTotalUsedMemory ?? 0,
            SystemUsedMemory = fpsMeasurer?.MaxSystemUsedMemory ?? 0,
            GcUsedMemory = fpsMeasurer?.MaxGcUsedMemory ?? 0,
            GcAllocatedPerSec = fpsMeasurer?.MaxGcAllocatedPerSec ?? 0
        };

        /// <summary>
        /// Tolerance between the current and expected frame before a measured check counts as
        /// delayed. It starts at VideoSkipGap, and the constructor replaces it with a non-zero
        /// configured value.
        /// </summary>
        public readonly int VideoIgnoreFrameGap = VideoSkipGap; // 100
        /// <summary>
        /// Largest change in the expected frame between measured checks that is still measured. A
        /// larger change instead resets the saved values and the measurers' timing.
        /// </summary>
        public const int VideoSkipGap = 100;
        /// <summary>
        /// Fallbacks that GetResult uses when Finish has not supplied the video's own values.
        /// </summary>
        public const string DefaultVideoFps = "29.97";
        public const int DefaultVideoGeneration = 1;

        private readonly IClock clock;
        private readonly IBuildConfig buildConfig;
        /// <summary>
        /// Throttle for the offset check: CheckFrameRate(bool, ...) does nothing until at least
        /// this long has passed since the last check that ran.
        /// </summary>
        private readonly TimeSpan measureInterval = TimeSpan.FromSeconds(1);

        private FpsMeasurer fpsMeasurer;
        private LagMeasurer lagMeasurer;

        private TimeSpan start;
        private TimeSpan lastClock;
        /// <summary>
        /// Zero marks that no measured check has run yet. The first one stores the time from
        /// construction to that check as the video load time.
        /// </summary>
        private TimeSpan videoStarted = TimeSpan.Zero;

        private float lastExpectedVideoFrame;
        private float lastVideoFrame;
        private TimeSpan lastVideoFrameTime;
        private bool isInDelayedState;
        private bool isInDelayedStateWithCache;
        /// <summary>
        /// Episode flags. Each stays set from the check that starts a delay or freeze until a check
        /// finds the frame back within VideoIgnoreFrameGap, so the unique counters rise once per
        /// episode.
        /// </summary>
        private bool isInFreezedState;

        private int videoDelayedCount;
        private int videoUniqueDelayedCount;
        private int videoDelayedWithCacheCount;
        private int videoUniqueDelayedWithCacheCount;
        private int videoUniqueFreezedCount;

        /// <summary>
        /// Starts true, is cleared the first time the renderer's material has a _CurrentFrame
        /// texture, and stays false afterwards.
        /// </summary>
        private bool videoFailedLoading = true;
        private VideoPlayerLogMetadata videoPlayerMetadata;
        private int videoGeneration;
        private string videoFps;

        public TrainingFrameRateMonitoring(IClock clock, IBuildConfig buildConfig)
        {
            this.clock = clock ?? throw new ArgumentException("IClock is null in TrainingFrameRateMonitoring.");
            this.buildConfig = buildConfig ?? throw new ArgumentNullException(nameof(buildConfig));

            var ignoreFrameGap = AppConfig.Monitoring.MonitoringVideoFramesIgnoreGap;
            // A configured value of zero keeps the default gap; readonly permits this assignment
            // only inside the constructor.
            if (ignoreFrameGap != 0)
            {
                VideoIgnoreFrameGap = ignoreFrameGap;
            }

            Init();
        }

        public bool VideoIsDownloaded { get; set; }

        private void Init()
        {
            start = clock.Now;
            lastClock = TimeSpan.Zero;
            // The lag measurer exists from construction, so CheckFrameRate uses it without a null
            // check. The FPS measurer, by contrast, waits for InitFpsMeasurer.
            lagMeasurer = new LagMeasurer(20, 0.8, 7, 9, 10_000, Debug);
            lastExpectedVideoFrame = 0;
            lastVideoFrame = 0;
            lastVideoFrameTime = TimeSpan.Zero;
            isInDelayedState = false;
            isInFreezedState = false;

            videoStarted = TimeSpan.Zero;
            videoDelayedCount = 0;
            videoUniqueDelayedCount = 0;
            videoUniqueFreezedCount = 0;
            videoFailedLoading = true;
            videoPlayerMetadata = null;
            videoGeneration = -1;
            videoFps = null;
        }

        public void InitFpsMeasurer()
        {
            // A second call keeps the existing measurer and its collected samples and only logs a
            // warning.
            if (fpsMeasurer != null)
            {
                Log.Warn("FPS measurer is already initialized.");
                return;
            }

            Log.Info("Initializing FPS measurer.");

            fpsMeasurer = new FpsMeasurer(10);
        }

        public void DisposeFpsMeasurer()
        {
            Log.Info("Disposing FPS measurer.");

            fpsMeasurer?.Dispose();
            // Clearing the field lets a later InitFpsMeasurer create a new measurer; a repeated
            // dispose only logs.
            fpsMeasurer = null;
        }

        public VideoPerformanceData GetResult()
        {
            // HwAccelerationDisabled is false when no player metadata was captured, since missing
            // metadata counts as hardware accelerated.
            return new VideoPerformanceData
            {
                Duration = clock.Now - start,
                VideoLoad = videoStarted,
                VideoDelayedCount = videoDelayedCount,
                VideoUniqueFreezedCount = videoUniqueFreezedCount,
                VideoFailedLoading = videoFailedLoading,
                VideoIsDownloaded = VideoIsDownloaded,
                HwAccelerationDisabled = !(videoPlayerMetadata?.HardwareAccelerated ?? true),
                VideoGeneration = videoGeneration != -1 ? videoGeneration : DefaultVideoGeneration,
                VideoFps = videoFps ?? DefaultVideoFps,
                VideoDelayedCachedCount = videoDelayedWithCacheCount,
                VideoUniqueDelayedCachedCount = videoUniqueDelayedWithCacheCount,
                VideoUniqueDelayedCount = videoUniqueDelayedCount,
            };
        }

        public int LagsCount => lagMeasurer?.LagsCount ?? 0;

        public void CheckFrameRate(RouteVideo video, bool guiAbove)
        {
            if (video == null || video.VideoPlayer == null || video.VideoPlayerControl == null 
                || video.VideoPlayer.VideoRenderer == null)
            {
                return;
            }

            if (video.Rider == null)
            {
                return;
            }

            var currentFrame = video.VideoPlayer.CurrentFrame;
            var expectedFrame = video.VideoPlayerControl.VideoSyncSource.GetVideoFrameAtDistance((float)video.Rider.LapDistance);

            // Checking that the video is loaded and the texture is succesfully aquired.
            if (videoFailedLoading)
            {
                try
                {
                    // An exception while reading the material is logged and the flag stays true,
                    // so the check repeats on the next call.
                    if (video.VideoPlayer.VideoRenderer.material.GetTexture("_CurrentFrame") != null)
                    {
                        videoFailedLoading = false;
                    }
                }
                catch (Exception e)
                {
                    Log.Error(e, "Frame monitoring - Getting the video texture Failed with exception: {Message}", e.Message);
                }
            }

            // lastExpectedVideoFrame changes only in the throttled check, so this compares against
            // the expected frame of the last measured check. Example: going from 500 to 650 is 150
            // > 100, so both measurers restart timing and this frame is not recorded.
            if (Math.Abs(expectedFrame - lastExpectedVideoFrame) > VideoSkipGap)
            {
                // Resetting the measurer if we had a loop or a ride restart.
                lagMeasurer.ResetStartTime();
                fpsMeasurer?.ResetStartTime();
            }
            else
            {
                lagMeasurer.RecordFrame(guiAbove);
                fpsMeasurer?.RecordFrame(guiAbove, lagMeasurer.LagsCount);
            }

            var lowCache = false;
            
            if (video.VideoPlayer is AvrPlayerApp avrPlayer)
            {
                var cachedPacketCount = avrPlayer.CachedPacketCount;
                var packetCacheCapacity = avrPlayer.PacketCacheCapacity;
                
                // Only AvrPlayerApp can report a low cache; other players count as having enough.
                // With integer halving, a capacity of 200 gives 100, so 99 cached packets is low
                // and 100 is not.
                lowCache = cachedPacketCount < (packetCacheCapacity / 2);
            }
            
            CheckFrameRate(false, currentFrame, expectedFrame, lowCache);
        }

        public void Finish(RouteVideo video)
        {
            videoPlayerMetadata = video.VideoPlayer.GetLogMetadata();
            videoGeneration = video.VideoGeneration;
            videoFps = video.VideoFps;
        }

        public void CheckFrameRate(bool videoIsPaused, float videoFrame, float videoExpectedFrame, bool lowCache = false)
        {
            // lastClock is set after the check even when CheckVideoFrameOffset returns early, so
            // every pass that runs restarts the interval.
            var now = clock.Now;
            if (now - lastClock < measureInterval)
            {
                return;
            }

            CheckVideoFrameOffset(videoIsPaused, videoFrame, videoExpectedFrame, now, lowCache);

            lastClock = now;
        }

        private void SaveTheLastValues(float currentFrame, float expectedFrame, TimeSpan now)
        {
            lastExpectedVideoFrame = expectedFrame;
            lastVideoFrame = currentFrame;
            lastVideoFrameTime = now;
        }

        /// <summary>
        /// This method tracks the differance between the current video frame
        /// and expected video frame. It store information about delayed frame and
        /// freezed frames.
        /// The distribution of the two different states, is done by tracking the current
        /// frame compared to the last saved frame.
        /// </summary>
        private void CheckVideoFrameOffset(
            bool videoIsPaused,
            float currentFrame,
            float expectedFrame,
            TimeSpan now,
            bool lowCache = false
        )
        {
            /* The first delay is always high because of the initial video load. */
            if (videoStarted == TimeSpan.Zero)
            {
                videoStarted = now - start;
                SaveTheLastValues(currentFrame, expectedFrame, now);
                return;
            }

            /* We don't want to track the pause states, so we reset values. */
            if (videoIsPaused)
            {
                SaveTheLastValues(currentFrame, expectedFrame, now);
                return;
            }

            /* We reset saved values if the time line jumps over 100 frames. */
            if (Math.Abs(expectedFrame - lastExpectedVideoFrame) > VideoSkipGap)
            {
                SaveTheLastValues(currentFrame, expectedFrame, now);
                return;
            }

            // Set before the tolerance test, so a delayed check still moves the reference used by
            // the next jump test.
            lastExpectedVideoFrame = expectedFrame;
            /* We skip some frames. This is useful for single thread videos */
            if (Math.Abs(currentFrame - expectedFrame) <= VideoIgnoreFrameGap)
            {
                isInFreezedState = false;
                isInDelayedState = false;
                isInDelayedStateWithCache = false;
                SaveTheLastValues(currentFrame, expectedFrame, now);
                return;
            }

            /* We have a delayed frame. */
            videoDelayedCount++;

            if (Debug)
            {
                Log.Debug("Frame monitoring - Video frames are delayed.");
            }

            // A cache-backed episode can begin only at the first check of a delay, and only if the
            // cache is not low then. A delay that starts with a low cache stays outside it even
            // after the cache refills.
            if (!lowCache && !isInDelayedStateWithCache && !isInDelayedState)
            {
                isInDelayedStateWithCache = true;
                videoUniqueDelayedWithCacheCount++;
            }
            
            // Counts each check of a cache-backed episode at which the cache is still not low.
            if (!lowCache && isInDelayedStateWithCache)
            {
                videoDelayedWithCacheCount++;
            }
            
            if (!isInDelayedState)
            {
                isInDelayedState = true;
                videoUniqueDelayedCount++;
            }

            /*
             * Either the video is momentarily freezing before resuming,
             * or it stopped completely and we have to restart with seek.
             * We check whether the current frame didn't change for 5 seconds straight,
             * in that case we track it as a freeze. We track it only once per freeze.
             */
            if (currentFrame != lastVideoFrame)
            {
                // SaveTheLastValues refreshes lastVideoFrameTime here and on every earlier return.
                // The five-second freeze timer therefore runs from the last saved check, which
                // during a delay is the last frame change.
                SaveTheLastValues(currentFrame, expectedFrame, now);
            }
            else if (!isInFreezedState && now - lastVideoFrameTime >= TimeSpan.FromSeconds(5))
            {
                isInFreezedState = true;
                videoUniqueFreezedCount++;

                if (Debug)
                {
                    Log.Debug("Frame monitoring - Video is freezed.");
                }
            }
        }
    }
}
