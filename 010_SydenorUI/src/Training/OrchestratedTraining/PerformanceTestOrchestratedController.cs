/*
 * Sets up a performance test helper for a route video and passes it the video player's log
 * metadata once the video is ready. Init creates a scene object that carries the test component,
 * and it must run before the first orchestrated update, which calls into that component. Each
 * update checks the video until it is prepared, hands over the metadata once and then does nothing
 * more. A video settings change clears the flag, so the metadata is sent again for the new
 * settings. Dispose destroys the scene object.
 */
using System;
using Sydenor.Backend.Logging.Metrics.Common;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.UI.Sys.Video;
using Sydenor.UI.Training.Monitoring;
using Sydenor.UI.Training.OrchestratedTraining.Controllers;
using PeldaRia.Configurations;
using PeldaRia.Video.SXPlayer;

namespace Sydenor.UI.Training.OrchestratedTraining
{
    public class PerformanceTestOrchestratedController : IOrchestratedController, IDisposable, IOrchestratedUpdatable
    {
        private readonly int routeId;
        private readonly RouteVideo video;
        private readonly IBuildConfig buildConfig;
        private readonly ITrainingFrameRateMonitoring trainingFrameRateMonitoring;
        private PerformanceTestController performanceTestController;
        
        /// <summary>
        /// True once metadata has been handed over for the current video settings; the
        /// VideoSettingsChanged handler clears it.
        /// </summary>
        private bool isSet = false;

        public PerformanceTestOrchestratedController(
            IBuildConfig buildConfig,
            ITrainingFrameRateMonitoring trainingFrameRateMonitoring,
            int routeId,
            RouteVideoOrchestratedController videoController)
        {
            this.routeId = routeId;
            video = videoController.Video;
            this.buildConfig = buildConfig;
            this.trainingFrameRateMonitoring = trainingFrameRateMonitoring;

            videoController.VideoSettingsChanged += () =>
            {
                isSet = false;
            };
        }

        public void Init()
        {
            var performanceTestGo = new UnityEngine.GameObject("PerformanceTestController");
            performanceTestController = performanceTestGo.AddComponent<PerformanceTestController>();
            performanceTestController.Initialize(routeId, buildConfig, trainingFrameRateMonitoring);

            if (video != null)
            {
                // Only this player type exposes the quality mode; other players are left
                // unchanged.
                if (video.VideoPlayer is AvrPlayerApp avrPlayerApp)
                {
                    avrPlayerApp.UpdateQualityMode = AvrPlayerUpdateQualityMode.Always;
                }
            }
        }

       

        public void OrchestratedUpdate()
        {
            if (isSet)
            {
                return;
            }

            if (video != null && video.Prepared && video.VideoPlayer != null && video.VideoPlayerControl != null)
            {
                var videoPlayerLogMetadata = video.VideoPlayer.GetLogMetadata();
                performanceTestController.SetPerformanceTestVideoPlayerMetadata(videoPlayerLogMetadata);
                isSet = true;
            }
        }

        public void Dispose()
        {
            if (performanceTestController != null)
            {
                UnityEngine.Object.Destroy(performanceTestController.gameObject);
                // Setting the field to null means a second Dispose call finds nothing to destroy.
                performanceTestController = null;
            }
        }
    }
}
