using NLog;
using PeldaRia.Logging;
using UnityEngine;

namespace PeldaRia.UI.Performance.FpsMeasurer
{
    /// <summary>
    /// Counts lags: stretches where the frame rate falls below lowFps and below lagRatio times the
    /// average of the last averageFrames frames. A lag ends once the rate is back above recoverFps,
    /// so one long stall counts once. Frames with a GUI over the video, and the first
    /// ignoreAfterResetMs milliseconds after a reset (a loop, a restart), are not judged.
    /// </summary>
    public class LagMeasurer
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        private readonly int averageFrames;
        private readonly double lagRatio;
        private readonly double lowFps;
        private readonly double recoverFps;
        private readonly double ignoreAfterResetSeconds;
        private readonly bool debug;

        private readonly double[] frameSeconds;
        private int frameCount;
        private int nextFrame;
        private double sinceReset;
        private bool inLag;

        public int LagsCount { get; private set; }

        public LagMeasurer(int averageFrames, double lagRatio, int lowFps, int recoverFps, int ignoreAfterResetMs, bool debug)
        {
            this.averageFrames = Mathf.Max(1, averageFrames);
            this.lagRatio = lagRatio;
            this.lowFps = lowFps;
            this.recoverFps = recoverFps;
            ignoreAfterResetSeconds = ignoreAfterResetMs / 1000.0;
            this.debug = debug;
            frameSeconds = new double[this.averageFrames];
        }

        public void ResetStartTime()
        {
            sinceReset = 0;
            frameCount = 0;
            nextFrame = 0;
            inLag = false;
        }

        public void RecordFrame(bool guiAbove)
        {
            var duration = (double)Time.unscaledDeltaTime;
            if (duration <= 0)
            {
                return;
            }

            sinceReset += duration;
            if (guiAbove || sinceReset < ignoreAfterResetSeconds)
            {
                return;
            }

            var fps = 1.0 / duration;
            var averageFps = AverageFps();
            frameSeconds[nextFrame] = duration;
            nextFrame = (nextFrame + 1) % averageFrames;
            if (frameCount < averageFrames)
            {
                frameCount++;
            }

            if (inLag)
            {
                inLag = fps <= recoverFps;
                return;
            }

            if (averageFps > 0 && fps < lowFps && fps < lagRatio * averageFps)
            {
                inLag = true;
                LagsCount++;
                if (debug)
                {
                    Log.Debug("Lag {Count}: {Fps:F1} fps against an average of {Average:F1}", LagsCount, fps, averageFps);
                }
            }
        }

        private double AverageFps()
        {
            if (frameCount == 0)
            {
                return 0;
            }

            double total = 0;
            for (var i = 0; i < frameCount; i++)
            {
                total += frameSeconds[i];
            }

            return total > 0 ? frameCount / total : 0;
        }
    }
}
