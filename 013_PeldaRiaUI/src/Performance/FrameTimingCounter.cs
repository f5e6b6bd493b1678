using UnityEngine;

namespace PeldaRia.UI.Performance
{
    /// <summary>
    /// Smoothed frame timings for the debug view. The main-thread time is the frame's own duration;
    /// the render-thread, GPU and present-wait times stay 0 while no frame timing is reported for
    /// them, and the bottleneck then stays Indeterminate. The first instance becomes the shared
    /// one; it lives on an object of the boot scene.
    /// </summary>
    public class FrameTimingCounter : MonoBehaviour
    {
        // Weight of the newest frame in the smoothed values.
        private const double Smoothing = 0.1;

        public static FrameTimingCounter SharedInstance { get; private set; }

        public double MainThreadFrameTimeMsSmoothed { get; private set; }

        public double RenderThreadFrameTimeMsSmoothed { get; private set; }

        public double GpuFrameTimeMsSmoothed { get; private set; }

        public double WaitForPresentMsSmoothed { get; private set; }

        public PerformanceBottleneck PerformanceBottleneck { get; private set; } = PerformanceBottleneck.Indeterminate;

        private void Awake()
        {
            if (SharedInstance == null)
            {
                SharedInstance = this;
            }
        }

        private void Update()
        {
            var frameMs = Time.unscaledDeltaTime * 1000.0;
            MainThreadFrameTimeMsSmoothed = MainThreadFrameTimeMsSmoothed <= 0
                ? frameMs
                : MainThreadFrameTimeMsSmoothed + (frameMs - MainThreadFrameTimeMsSmoothed) * Smoothing;
        }

        private void OnDestroy()
        {
            if (SharedInstance == this)
            {
                SharedInstance = null;
            }
        }
    }
}
