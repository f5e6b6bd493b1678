/*
 * Keeps the route id, the route name and any already-stored video info captured by Set. It turns a
 * quality choice into a download through RouteVideoManager, replacing the route's existing video.
 * Set must run before DownloadVideo, which reads those fields.
 */
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Route.Video;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Sys.Video;
using UnityEngine;

namespace Sydenor.UI.UIToolkit.DownloadQuality
{
    public class DownloadQualityScreenController : UitkScreenController
    {
        private DownloadQualityScreen screen;
        private RouteVideoManager videoManager;
        private int routeId;
        private string routeName;
        private RouteVideoInfo existingVideoInfo;
        protected override void Awake()
        {
            base.Awake();
            screen = baseScreen as DownloadQualityScreen;
            uiAnalyticsManager = Caliburn.Micro.IoC.Get<Sys.RemoteAnalytics.IUiAnalyticsManager>();
            videoManager = Caliburn.Micro.IoC.Get<RouteVideoManager>();
        }

        public void Set(RouteDetail route)
        {
            routeId = route.RouteOverview.Id;
            routeName = route.RouteOverview.Name;
            existingVideoInfo = videoManager.GetVideoInfo(routeId);
        }

        public void Close()
        {
            screen.Close();
        }

        public bool DownloadVideo(RouteVideoData video, int generation, out bool unauthorizedAccess)
        {
            // The new size is passed together with the existing video's size, or 0 when there is
            // none. When the check fails, unauthorizedAccess is false, so the screen shows no
            // permission dialog.
            if (!videoManager.CheckFreeSpaceForVideoDownload(video.SizeBytes, existingVideoInfo?.Size ?? 0))
            {
                unauthorizedAccess = false;
                return false;
            }
            
            // overwrite existing video
            if (existingVideoInfo != null)
            {
                videoManager.DeleteVideo(routeId);
                // Cleared so that a later call treats the route as having no video and does not
                // delete again.
                existingVideoInfo = null;
            }
            
            return videoManager.StartVideoDownloadAsync(routeId, video, generation, routeName, out unauthorizedAccess);
        }
    }
}
