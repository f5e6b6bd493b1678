/*
 * Accumulates each frame into two sets of sums: run totals kept since construction, which feed the
 * Avg properties, and interval totals, which are turned into an FpsInfo and cleared once enough
 * measured time has passed. RecordFrame is meant to be called once per frame, with the caller's
 * running lag count. ResetStartTime only sets a flag, so the next RecordFrame call drops its
 * duration while still moving the GC baseline. Memory peaks are tracked on every counted frame,
 * whether or not a GUI is above.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PeldaRia.UI.Performance.FpsMeasurer
{
    /// <summary>
    /// Measures the frame rate and frame timings frame by frame. Every interval it adds one FpsInfo
    /// to InfoList; the Avg and Max figures cover the whole run since the measurer was made. Frames
    /// recorded while a GUI covers the video are left out of the averages.
    /// </summary>
    public class FpsMeasurer : IDisposable
    {
        private readonly double intervalSeconds;
        private readonly int startGcCollections;

        private double runTime;
        private long runFrames;
        private double runMainMs, runRenderMs, runGpuMs, runPresentMs;

        private double intervalTime;
        private long intervalFrames;
        private double intervalMainMs, intervalRenderMs, intervalGpuMs, intervalPresentMs;
        private long intervalMaxTotalMemory;
        private long lastGcMemory;
        private long intervalGcAllocated;

        private double sinceStart;
        private bool resetPending = true;

        public List<FpsInfo> InfoList { get; private set; } = new List<FpsInfo>();

        public double AvgFps => runTime > 0 ? runFrames / runTime : 0d;
        public double AvgMainThreadMs => runFrames > 0 ? runMainMs / runFrames : 0d;
        public double AvgRenderThreadMs => runFrames > 0 ? runRenderMs / runFrames : 0d;
        public double AvgGpuMs => runFrames > 0 ? runGpuMs / runFrames : 0d;
        public double AvgWaitForPresentMs => runFrames > 0 ? runPresentMs / runFrames : 0d;
        public int TotalGcCollections => GC.CollectionCount(0) - startGcCollections;
        public long MaxGpuMemory { get; private set; }
        public long MaxTotalMemory { get; private set; }
        public long MaxTotalUsedMemory { get; private set; }
        public long MaxSystemUsedMemory { get; private set; }
        public long MaxGcUsedMemory { get; private set; }
        public long MaxGcAllocatedPerSec { get; private set; }

        public FpsMeasurer(int intervalSeconds)
        {
            // Intervals shorter than one second are raised to one, so a value of 0 or less becomes
            // 1 and the division by intervalTime later never sees zero.
            this.intervalSeconds = Math.Max(1, intervalSeconds);
            startGcCollections = GC.CollectionCount(0);
            // Baseline for the first frame's allocation, so it is measured from construction
            // rather than from zero.
            lastGcMemory = GC.GetTotalMemory(false);
        }

        /// <summary>
        /// The next frame's duration is not measured (after a loop, a restart or a seek).
        /// </summary>
        public void ResetStartTime()
        {
            resetPending = true;
        }

        public void RecordFrame(bool guiAbove, int lagsCount)
        {
            var frameSeconds = (double)Time.unscaledDeltaTime;
            var gcMemory = GC.GetTotalMemory(false);
            // A collection shrinks the heap, and that negative change counts as 0 allocated; for
            // example, going from 10 MB down to 8 MB adds nothing.
            var allocated = Math.Max(0, gcMemory - lastGcMemory);
            lastGcMemory = gcMemory;

            // The GC baseline was already moved above, so memory allocated during a skipped frame
            // is dropped rather than carried into the next one.
            if (resetPending || frameSeconds <= 0)
            {
                resetPending = false;
                return;
            }

            // Frames under a GUI still advance sinceStart, so Timestamp follows all counted time,
            // not only the averaged frames.
            sinceStart += frameSeconds;
            if (!guiAbove)
            {
                var counter = FrameTimingCounter.SharedInstance;
                // Without a shared counter, main-thread time falls back to the frame's own
                // duration and the other timings count as 0.
                var mainMs = counter != null ? counter.MainThreadFrameTimeMsSmoothed : frameSeconds * 1000.0;
                var renderMs = counter != null ? counter.RenderThreadFrameTimeMsSmoothed : 0d;
                var gpuMs = counter != null ? counter.GpuFrameTimeMsSmoothed : 0d;
                var presentMs = counter != null ? counter.WaitForPresentMsSmoothed : 0d;

                runTime += frameSeconds;
                runFrames++;
                runMainMs += mainMs;
                runRenderMs += renderMs;
                runGpuMs += gpuMs;
                runPresentMs += presentMs;

                intervalTime += frameSeconds;
                intervalFrames++;
                intervalMainMs += mainMs;
                intervalRenderMs += renderMs;
                intervalGpuMs += gpuMs;
                intervalPresentMs += presentMs;
            }

            intervalGcAllocated += allocated;
            intervalMaxTotalMemory = Math.Max(intervalMaxTotalMemory, gcMemory);
            MaxGcUsedMemory = Math.Max(MaxGcUsedMemory, gcMemory);
            MaxTotalMemory = Math.Max(MaxTotalMemory, gcMemory);
            MaxTotalUsedMemory = Math.Max(MaxTotalUsedMemory, gcMemory);
            MaxSystemUsedMemory = Math.Max(MaxSystemUsedMemory, Environment.WorkingSet);

            // Only frames without a GUI add to intervalTime, so an interval can span more wall
            // time than intervalSeconds; with 1 s and 0.4 s frames, it closes on the third frame
            // at 1.2 s.
            if (intervalTime < intervalSeconds)
            {
                return;
            }

            // For example, 600000 bytes over 1.2 s gives 500000 per second.
            var gcPerSec = (long)(intervalGcAllocated / intervalTime);
            MaxGcAllocatedPerSec = Math.Max(MaxGcAllocatedPerSec, gcPerSec);
            // Lags and GcCollectionCount are running totals since the start, not counts for this
            // interval.
            InfoList.Add(new FpsInfo
            {
                Timestamp = sinceStart,
                Fps = intervalFrames / intervalTime,
                MainThreadMs = intervalFrames > 0 ? intervalMainMs / intervalFrames : 0d,
                RenderThreadMs = intervalFrames > 0 ? intervalRenderMs / intervalFrames : 0d,
                GpuMs = intervalFrames > 0 ? intervalGpuMs / intervalFrames : 0d,
                WaitForPresentMs = intervalFrames > 0 ? intervalPresentMs / intervalFrames : 0d,
                Lags = lagsCount,
                GcCollectionCount = TotalGcCollections,
                GpuMemory = MaxGpuMemory,
                TotalMemory = intervalMaxTotalMemory,
                TotalUsedMemory = intervalMaxTotalMemory,
                SystemUsedMemory = Environment.WorkingSet,
                GcUsedMemory = gcMemory,
                GcAllocatedPerSec = gcPerSec
            });

            // Only the interval sums are cleared; the run totals and Max figures keep
            // accumulating.
            intervalTime = 0;
            intervalFrames = 0;
            intervalMainMs = intervalRenderMs = intervalGpuMs = intervalPresentMs = 0;
            intervalMaxTotalMemory = 0;
            intervalGcAllocated = 0;
        }

        public void Dispose()
        {
            InfoList = null;
        }
    }
}
