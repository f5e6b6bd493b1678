/*
 * Measures frames per second from the time between Unity Update calls. Update pushes each frame's
 * elapsed seconds, read from Clock, into a RollingMovingAverage built with FrameCount, and Fps
 * reports the reciprocal of that average. The first instance to wake becomes the shared one.
 */
using PeldaRia.Maths;
using PeldaRia.Utils.Clocks;
using UnityEngine;

namespace PeldaRia.Utils.Performance
{
    public class FpsCounter : MonoBehaviour, IFpsCounter
    {
        private const int FrameCount = 60;

        private static FpsCounter instance;
        private long frameIndex;
        private RollingMovingAverage movingAverage;
        private double lastTimeSec;

        private double Now => Clock.Now.TotalSeconds;
        
        public static FpsCounter SharedInstance => instance;
        
        public double Fps
        {
            get
            {
                var averageFrameSeconds = movingAverage.Value;
                // Guards the division while the average is zero; an average of 0.02 s gives 50
                // fps.
                if (averageFrameSeconds == 0)
                {
                    return 0;
                }
                return 1 / averageFrameSeconds;
            }
        }
        public long FrameIndex => frameIndex;
        
        void Awake()
        {
            movingAverage = new RollingMovingAverage(FrameCount);
            // Only the first instance registers; later ones measure on their own and never replace
            // it.
            if (instance == null)
            {
                instance = this;
            }
        }
        
        void Update()
        {
            ++frameIndex;
            var now = Now;
            var delta = now - lastTimeSec;
            lastTimeSec = now;
            movingAverage.Push(delta);
        }
    }
}
