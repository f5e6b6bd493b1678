using UnityEngine;

namespace Sydenor.UI.Sys.GraphicQuality
{
    /// <summary>
    /// Decides from the measured frame rate whether the automatic quality level should go up or
    /// down. Frames are counted in short windows of FastWindow seconds: a window far below or far
    /// above the target asks for a step at once (the fast thresholds); otherwise, once the check
    /// interval has passed, the interval's average and its slowest window decide (the normal
    /// thresholds). Every step restarts the measuring.
    /// </summary>
    public class QualityFpsMeasurer
    {
        private const float DefaultCheckInterval = 30f;
        private const float FastWindow = 5f;

        private float increaseHighFps;
        private float increaseLowFps;
        private float decreaseLowFps;
        private float fastIncreaseHighFps;
        private float fastIncreaseLowFps;
        private float fastDecreaseLowFps;

        private bool measuring = true;
        private float checkInterval = DefaultCheckInterval;

        private float intervalTime;
        private int intervalFrames;
        private float slowestWindowFps;
        private float windowTime;
        private int windowFrames;

        public QualityFpsMeasurer(float increaseHighFps, float increaseLowFps, float decreaseLowFps,
            float fastIncreaseHighFps, float fastIncreaseLowFps, float fastDecreaseLowFps)
        {
            SetThresholds(increaseHighFps, increaseLowFps, decreaseLowFps, fastIncreaseHighFps, fastIncreaseLowFps, fastDecreaseLowFps);
            ResetCounters();
        }

        public void SetThresholds(float increaseHighFps, float increaseLowFps, float decreaseLowFps,
            float fastIncreaseHighFps, float fastIncreaseLowFps, float fastDecreaseLowFps)
        {
            this.increaseHighFps = increaseHighFps;
            this.increaseLowFps = increaseLowFps;
            this.decreaseLowFps = decreaseLowFps;
            this.fastIncreaseHighFps = fastIncreaseHighFps;
            this.fastIncreaseLowFps = fastIncreaseLowFps;
            this.fastDecreaseLowFps = fastDecreaseLowFps;
        }

        public void StartMeasuring()
        {
            measuring = true;
            ResetCounters();
        }

        public void StopMeasuring()
        {
            measuring = false;
        }

        /// <summary>
        /// Starts a new measuring period that is checked after the given number of seconds.
        /// </summary>
        public void RestartMeasuring(float interval = DefaultCheckInterval)
        {
            checkInterval = interval;
            measuring = true;
            ResetCounters();
        }

        /// <summary>
        /// The next increase needs a full check interval measured from now.
        /// </summary>
        public void RequestIncreaseTimeReset()
        {
            ResetCounters();
        }

        /// <summary>
        /// Counts this frame; returns +1 to raise the level, -1 to lower it, 0 to keep it.
        /// </summary>
        public int MeasureNextFrame()
        {
            var deltaTime = Time.unscaledDeltaTime;
            if (!measuring || deltaTime <= 0f)
            {
                return 0;
            }

            intervalTime += deltaTime;
            intervalFrames++;
            windowTime += deltaTime;
            windowFrames++;

            if (windowTime >= FastWindow)
            {
                var windowFps = windowFrames / windowTime;
                windowTime = 0f;
                windowFrames = 0;
                slowestWindowFps = Mathf.Min(slowestWindowFps, windowFps);

                if (windowFps < fastDecreaseLowFps)
                {
                    return Step(-1);
                }

                if (windowFps >= fastIncreaseHighFps && slowestWindowFps >= fastIncreaseLowFps && intervalTime >= checkInterval / 2f)
                {
                    return Step(1);
                }
            }

            if (intervalTime < checkInterval)
            {
                return 0;
            }

            var averageFps = intervalFrames / intervalTime;
            var slowest = slowestWindowFps;
            ResetCounters();

            if (averageFps < decreaseLowFps)
            {
                return -1;
            }

            return averageFps >= increaseHighFps && slowest >= increaseLowFps ? 1 : 0;
        }

        private int Step(int step)
        {
            ResetCounters();
            return step;
        }

        private void ResetCounters()
        {
            intervalTime = 0f;
            intervalFrames = 0;
            windowTime = 0f;
            windowFrames = 0;
            slowestWindowFps = float.MaxValue;
        }
    }
}
