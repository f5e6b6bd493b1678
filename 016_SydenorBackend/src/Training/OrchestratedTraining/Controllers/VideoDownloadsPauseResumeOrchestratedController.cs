/*
 * Calls PauseAllVideoDownloads once on construction and keeps the returned route ids. When the
 * orchestrated session ends, it tries to resume each of those ids and logs a warning for every
 * result other than Resumed.
 */
using System.Collections.Generic;
using PeldaRia.Logging;
using Sydenor.Backend.Route.Video;
using PeldaRia.Utils;
using NLog;

namespace Sydenor.Backend.Training.OrchestratedTraining.Controllers
{
    public class VideoDownloadsPauseResumeOrchestratedController : IOrchestratedController
                                                                    , IOrchestratedEndable
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        private readonly IRouteVideoManager routeVideoManager;

        private readonly List<int> pausedDownloadRouteIds;

        public VideoDownloadsPauseResumeOrchestratedController(IRouteVideoManager routeVideoManager)
        {
            this.routeVideoManager = routeVideoManager;

            // The pause happens at construction, so the window between construction and
            // OrchestratedEnd is when downloads stay paused.
            pausedDownloadRouteIds = routeVideoManager.PauseAllVideoDownloads();
        }

        public void OrchestratedEnd()
        {
            // A null or empty list means nothing was paused and nothing is logged.
            if (pausedDownloadRouteIds.IsNullOrEmpty())
                return;

            Log.Info("Resume video downloads: {PausedVideoDownloads}", pausedDownloadRouteIds);
            
            foreach (var routeId in pausedDownloadRouteIds)
            {
                var resumeResult = routeVideoManager.ResumeVideoDownloadAsync(routeId);

                // A failed resume is only logged, and the loop continues with the remaining
                // routes.
                if (resumeResult != ResumeVideoDownloadResult.Resumed)
                    Log.Warn("Video download paused for training could not be resumed [Route: {RouteId}, result: {Result}]", routeId, resumeResult);
            }
        }
    }
}
