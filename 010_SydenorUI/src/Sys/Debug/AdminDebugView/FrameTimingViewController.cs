/*
 * On every tenth frame, reads the smoothed timings and the detected bottleneck from the shared
 * FrameTimingCounter. It then pushes them, with highlight signs, into the FrameTimingView on the
 * same object.
 */
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Sys.GraphicQuality;
using PeldaRia.UI;
using PeldaRia.UI.Controller;
using PeldaRia.UI.Performance;
using UnityEngine;

namespace Sydenor.UI.Sys.Debug.AdminDebugView
{
    public class FrameTimingViewController : ViewController
    {
        FrameTimingCounter counter;
        FrameTimingView view;
        
        protected override void Awake()
        {
            base.Awake();
            view = GetComponent<FrameTimingView>();
        }

        protected override void Start()
        {
            base.Start();
            counter = FrameTimingCounter.SharedInstance;
        }

        void Update()
        {
            // Skips until Start has fetched the counter, and otherwise refreshes on frames
            // divisible by 10, about six times a second at 60 fps.
            if (counter == null || Time.frameCount % 10 != 0) return;

            // Localize properties
            double mainThreadMs = counter.MainThreadFrameTimeMsSmoothed;
            double renderThreadMs = counter.RenderThreadFrameTimeMsSmoothed;
            double gpuMs = counter.GpuFrameTimeMsSmoothed;
            double waitTimeMs = counter.WaitForPresentMsSmoothed;
            var bottleneck = counter.PerformanceBottleneck;

            // Set highlights
            (int mtHighlight, int rtHighlight, int gpuHighlight, int waitTimeHighlight) = GetHighlight(bottleneck, mainThreadMs, renderThreadMs);
                
            // Set texts
            view.SetMainThreadMs(mainThreadMs, mtHighlight);
            view.SetRenderThreadMs(renderThreadMs, rtHighlight);
            view.SetGpuMs(gpuMs, gpuHighlight);
            view.SetWaitTimeMs(waitTimeMs, waitTimeHighlight);
        }

        (int mtHighlight, int rtHighlight, int gpuHighlight, int waitTimeHighlight) GetHighlight(PerformanceBottleneck bottleneck, double mainThreadMs, double renderThreadMs)
        {
            // CPU-bound marks whichever thread is slower in orange, and a tie goes to the main
            // thread: MT 20 and RT 20 give (-1,0,0,0). GPU-bound marks GPU in orange. VsyncWait
            // turns MT, RT and GPU green. DeviceWait does the same and also marks WAIT in orange.
            switch (bottleneck)
            {
                case PerformanceBottleneck.CPU:
                    return renderThreadMs > mainThreadMs ? (0, -1, 0, 0) : (-1, 0, 0, 0);
                case PerformanceBottleneck.GPU:
                    return (0, 0, -1, 0);
                case PerformanceBottleneck.VsyncWait:
                    return (1, 1, 1, 0);
                case PerformanceBottleneck.DeviceWait:
                    return (1, 1, 1, -1);
            }
            // Any other bottleneck value leaves all four labels white.
            return (0, 0, 0, 0);
        }
    }
}
