/*
 * Collects frame-rate and graphics-quality analytics for one training session and sends them when
 * the training ends. Init creates a GameObject that carries a TrainingAnalyticsFpsCounter and
 * starts the shared graphics-quality analysis. OrchestratedUpdate then checks the video frame rate
 * and pauses the FPS counter and the auto-quality analytics while the training is not running.
 * OrchestratedEnd finishes the logging activity, starts sending the video and activity performance
 * events, and ends graphics-quality tracking. Dispose keeps a final FPS snapshot, so
 * GetTrainingFpsData still answers after the counter's GameObject is gone.
 */
using System;
using System.Threading.Tasks;
using NLog;
using Sydenor.Backend.Logging;
using Sydenor.Backend.Training.Analytics;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.UI.Sys.GraphicQuality;
using Sydenor.UI.Sys.RemoteAnalytics;
using Sydenor.UI.Sys.Video;
using Sydenor.UI.Training;
using Sydenor.UI.Training.Monitoring;
using PeldaRia.Analytics;
using PeldaRia.Logging;
using PeldaRia.Utils.Threading;
using UnityEngine;
using ITraining = Sydenor.Backend.Training.ITraining;

namespace Sydenor.UI.Training.OrchestratedTraining.Controllers
{
    public class AnalyticsOrchestratedController :
        IOrchestratedController,
        IOrchestratedUpdatable,
        IOrchestratedEndable,
        IPerformanceAnalyticData
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        private readonly IPerformanceAnalyticsManager performanceAnalyticsManager;
        private readonly ITrainingFrameRateMonitoring trainingFrameRateMonitoring;
        private readonly ILoggingManager loggingManager;
        private readonly Guid sessionId;
        private readonly RouteVideo video;
        private readonly ITraining training;

        private TrainingAnalyticsFpsCounter analyticsFpsCounter;
        /// <summary>
        /// Holds the last FPS snapshot, taken in Dispose. GetTrainingFpsData returns it once
        /// analyticsFpsCounter has been released.
        /// </summary>
        private TrainingAnalyticsFpsData disposedFpsData;
        /// <summary>
        /// Set through SetIsGuiAbove and passed to every frame-rate check in OrchestratedUpdate.
        /// </summary>
        private bool isGuiAbove = false;

        public int LagsCount => trainingFrameRateMonitoring.LagsCount;

        public AnalyticsOrchestratedController(
            IPerformanceAnalyticsManager performanceAnalyticsManager,
            ITrainingFrameRateMonitoring trainingFrameRateMonitoring,
            ILoggingManager loggingManager,
            Guid sessionId,
            RouteVideo video = null,
            ITraining training = null)
        {
            this.performanceAnalyticsManager = performanceAnalyticsManager;
            this.trainingFrameRateMonitoring = trainingFrameRateMonitoring;
            this.loggingManager = loggingManager;
            this.sessionId = sessionId;
            this.video = video;
            this.training = training;
        }

        public void Init()
        {
            var analyticsFpsCounterObject = new GameObject(nameof(TrainingAnalyticsFpsCounter));
            analyticsFpsCounter = analyticsFpsCounterObject.AddComponent<TrainingAnalyticsFpsCounter>();


            GraphicsQualityController.SharedInstance.StartAnalyzingAutoQuality();
            if (GraphicsQualityController.SharedInstance)
            {
                GraphicsQualityController.SharedInstance.StartTraining(video != null);
            }

            if (video != null)
            {
                // A video played from a local file counts as downloaded for frame-rate monitoring;
                // any other VideoSource sets the flag to false.
                trainingFrameRateMonitoring.VideoIsDownloaded = video.VideoSource == VideoSource.File;
            }
        }

        public IGraphicsQualityStatus GetGraphicsQualityStatus()
        {
            return GraphicsQualityController.SharedInstance;
        }
        
        public TrainingAnalyticsFpsData GetTrainingFpsData()
        {
            // Returns a live snapshot while the counter exists, and the one stored by Dispose
            // after that.
            return analyticsFpsCounter != null ? analyticsFpsCounter.Create() : disposedFpsData;
        }

        public void SetIsGuiAbove(bool isAbove)
        {
            isGuiAbove = isAbove;
        }
        
        public void OrchestratedUpdate()
        {
            if (video != null)
            {
                trainingFrameRateMonitoring.CheckFrameRate(video, isGuiAbove);
            }

            // A missing training counts as not running. A null training gives IsRunning null, the
            // ?? turns that into false, and isPause becomes true. A running training gives isPause
            // false, so the counter and the auto-quality analytics keep sampling.
            var isPause = !(training?.IsRunning ?? false);
            analyticsFpsCounter.IsPaused = isPause;
            GraphicsQualityController.SharedInstance.IsAutoQualityAnalyticsPaused = isPause;
        }

        public void OrchestratedEnd()
        {
            loggingManager.FinishActivity();
            
            // Inside the task the two sends run one after the other, but OrchestratedEnd does not
            // wait for the task. The steps below therefore go on while the events are still being
            // sent.
            SendPerformanceAnalyticEventsAsync().AsyncCall(memberName: nameof(OrchestratedEnd));
            
            if (GraphicsQualityController.SharedInstance)
            {
                GraphicsQualityController.SharedInstance.EndTraining();
            }

            if (video != null)
            {
                // Finish is called only when both video player parts exist. Otherwise the error is
                // logged and frame-rate monitoring is left unfinished for this video.
                if (video.VideoPlayer != null && video.VideoPlayerControl != null)
                {
                    trainingFrameRateMonitoring.Finish(video);
                }
                else
                {
                    Log.Error("{Name} argument {Argument1} or {Argument2} exception", "TrainingFrameRateMonitoring", "IVideoPlayer", "VideoPlayerControl");
                }
            }
        }

        public void Dispose()
        {
            if (analyticsFpsCounter != null)
            {
                // The snapshot is taken before the GameObject is destroyed. Nulling the field
                // makes GetTrainingFpsData switch to disposedFpsData and turns a second Dispose
                // into a no-op.
                disposedFpsData = analyticsFpsCounter.Create();
                UnityEngine.Object.Destroy(analyticsFpsCounter.gameObject);
                analyticsFpsCounter = null;
            }
        }

        private async Task SendPerformanceAnalyticEventsAsync()
        {
            // Video events are sent first, then the activity event. The activity event receives
            // this controller as its IPerformanceAnalyticData and so can read LagsCount from it.
            await performanceAnalyticsManager.SendVideoPerformanceAnalyticsAsync(trainingFrameRateMonitoring, video, sessionId);
            await performanceAnalyticsManager.SendActivityPerformanceEventAsync(trainingFrameRateMonitoring, this, sessionId);
        }
    }
}
