/*
 * Drives a download button for one route's video. The constructor finds the idle, pause and
 * progress icons and the label inside the given button, and SetRoute starts a 200 ms poll of
 * RouteVideoManager for that route's status and progress. Each poll redraws the icons, progress
 * ring, label and tooltip through Set, and raises DownloadStatusChanged only when the status
 * differs from the last one seen. A click reads the current status and then starts, resumes or
 * pauses the download. In compact mode the label stays hidden and the button always keeps the
 * circular style.
 */
using System;
using Sydenor.Backend.Route.Video;
using Sydenor.Backend.Sys;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Sys.Video.Command;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Toasts;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Detail
{
    public class DownloadRouteButton : UitkTemplateScript
    {
        private readonly Button button;
        private readonly Image iconIdle;
        private readonly Image iconPause;
        private readonly VisualElement iconProgress;
        private readonly CircleProgressElement progressBar;
        private readonly Label text;
        private readonly RouteVideoManager videoManager;
        /// <summary>
        /// Null until SetRoute gets a value, and UpdateStatus does nothing while it is null. The
        /// click and resume paths unwrap it with !, so a click before a route is set throws.
        /// </summary>
        private int? routeId;
        /// <summary>
        /// Starts at None, so a route whose first polled status is None raises no
        /// DownloadStatusChanged. It is not reset in SetRoute, so switching to a route with the
        /// same status raises none either.
        /// </summary>
        private RouteVideoDownloadStatus lastStatus = RouteVideoDownloadStatus.None;
        /// <summary>
        /// The recurring poll item. It is kept so that SetRoute can pause it before scheduling a
        /// new one; otherwise every call would add another poller.
        /// </summary>
        private IVisualElementScheduledItem schedule;
        private bool compactVersion;

        /// <summary>
        /// False when no route is set. Otherwise it asks the manager directly instead of using the
        /// last polled status.
        /// </summary>
        public bool IsDownloaded => routeId.HasValue && (videoManager.GetVideoDownloadStatus(routeId.Value) == RouteVideoDownloadStatus.Done);
        public Action<RouteVideoDownloadStatus> DownloadStatusChanged { get; set; }

        public DownloadRouteButton(Button downloadButton, bool compact = false) : base(downloadButton)
        {
            videoManager = Caliburn.Micro.IoC.Get<RouteVideoManager>();
             compactVersion = compact;

            button = downloadButton;
            iconIdle = button.AssertQ<Image>("IconIdle");
            iconPause = button.AssertQ<Image>("IconPause");
            iconProgress = button.AssertQ<VisualElement>("IconProgress");
            progressBar = iconProgress.AssertQ<CircleProgressElement>();
            text = button.AssertQ<Label>("Text");

            text.SetDisplay(!compact);

            button.Clicked(DownloadClicked, "downloadbutton");
        }

        public void SetRoute(int? routeId)
        {
            this.routeId = routeId;
            
            // Shows the new route's state at once, without waiting for the scheduler.
            UpdateStatus();
            
            // Destroy old update
            schedule?.Pause();
            schedule = Root.schedule.Execute(UpdateStatus);
            schedule.Every(200);
        }
        
        private void UpdateStatus()
        {
            if (!routeId.HasValue)
                return;

            var status = videoManager.GetVideoDownloadStatus(routeId.Value);
            var progress = videoManager.GetVideoDownloadProgress(routeId.Value);
            
            Set(status, progress);
            
            if (lastStatus == status)
                return;

            lastStatus = status;
            this.DownloadStatusChanged?.Invoke(status);
        }

        private void Set(RouteVideoDownloadStatus status, RouteVideoDownloadProgress progress) 
        {
            // None, Cancelled and Failed count as idle. In those states only the idle icon shows,
            // the label is hidden and the button gets the circular style.
            var idle = status == RouteVideoDownloadStatus.None || status == RouteVideoDownloadStatus.Cancelled || status == RouteVideoDownloadStatus.Failed;
            iconIdle.SetDisplay(idle);

            iconPause.SetDisplay(status == RouteVideoDownloadStatus.Pausing || status == RouteVideoDownloadStatus.Paused);
            iconProgress.SetDisplay(status == RouteVideoDownloadStatus.Running);
            
            button.EnableInClassList("circular", idle || compactVersion);

            // A null progress draws an empty ring.
            progressBar.Value = (float) (progress?.Value ?? 0);

            if (compactVersion)
            {
                // Small version has pause/resume icons directly (no need for label"
                text.SetDisplay(false);
            }
            else
            {
                // Running shows the downloaded and total bytes divided by 1,000,000 as MB, so
                // 2000000 of 8000000 bytes gives "2 / 8 MB". With a null progress both numbers are
                // blank. Idle states and Cancelling get an empty label.
                text.text = (status switch
                {
                    RouteVideoDownloadStatus.Pausing => I18n.Get("DownloadRouteButtonPaused"),
                    RouteVideoDownloadStatus.Paused => I18n.Get("DownloadRouteButtonPaused"),
                    RouteVideoDownloadStatus.Done => I18n.Get("DownloadRouteButtonDownloaded"),
                    RouteVideoDownloadStatus.Running => $"{progress?.DownloadedBytes / 1000000} / {progress?.TotalBytes / 1000000} MB",
                    _ => string.Empty
                }).ToUpper();
            
                text.SetDisplay(!idle);
            }

            // A null key clears the tooltip; a status outside the listed values throws.
            var tooltip = status switch
            {
                RouteVideoDownloadStatus.None => "DownloadRouteButtonTooltip",
                RouteVideoDownloadStatus.Cancelled => "DownloadRouteButtonTooltip",
                RouteVideoDownloadStatus.Failed => null,
                RouteVideoDownloadStatus.Cancelling => null,
                RouteVideoDownloadStatus.Pausing => null,
                RouteVideoDownloadStatus.Paused => "DownloadRouteButtonResumeTooltip",
                RouteVideoDownloadStatus.Done => null,
                RouteVideoDownloadStatus.Running => "DownloadRouteButtonPauseTooltip",
                _ => throw new ArgumentOutOfRangeException(nameof(status))
            };
            
            // Keys are prefixed with "simple/" before they are handed to SetTooltip.
            button.SetTooltip(string.IsNullOrEmpty(tooltip) ? null : $"simple/{tooltip}");
        }

        private void DownloadClicked()
        {
            // Reads the status afresh instead of using lastStatus, so the action matches the
            // manager's state at click time, even between polls.
            var status = videoManager.GetVideoDownloadStatus(routeId!.Value);
            
            // Pausing, Cancelling and Done fall through, so clicks in those states do nothing.
            switch (status)
            {
                case RouteVideoDownloadStatus.None:
                case RouteVideoDownloadStatus.Cancelled:
                    StartVideoDownload();
                    break;
                
                case RouteVideoDownloadStatus.Paused:
                // A failed download resumes like a pause, going through the same free-space check.
                case RouteVideoDownloadStatus.Failed:
                    ResumeVideoDownload();
                    break;
                
                case RouteVideoDownloadStatus.Running:
                    // Pausing goes straight to the manager with no extra check.
                    videoManager.PauseVideoDownload(routeId.Value);
                    break;
            }
        }
        
        private void StartVideoDownload()
        {
            // Starting goes through the app command dispatcher, unlike pause and resume, which
            // call the manager.
            UIController.Instance.AppCommandDispatcher.Dispatch(new StartVideoDownloadCommand(routeId!.Value));
        }
        
        private void ResumeVideoDownload()
        {
            // Missing video info logs a warning and leaves the download as it is.
            var videoInfo = videoManager.GetVideoInfo(routeId!.Value);
            if (videoInfo == null)
            {
                Log.Warn("Route video info for route {0} is null.",routeId!.Value);
                return;
            }

            // A video that does not fit shows a warning toast and is not resumed.
            if (!HasEnoughSpaceToDownloadVideo(videoInfo.Size))
            {
                new Toast(I18n.Get("DownloadedPausedNotEnoughSpaceErrorMessage"), ToastStyle.Warning)
                    .Show();
                return;
            }
            
            // Not awaited, so the click handler returns before the resume finishes.
            videoManager.ResumeVideoDownloadAsync(routeId!.Value);
        }
        
        
        private bool HasEnoughSpaceToDownloadVideo(long videoSize) {
            var freeSpace = videoManager.GetFreeSpaceForVideoDownload();
            // A negative free-space value skips the check and allows the download. For example,
            // size 500 with free space 400 returns false, free space -1 returns true, and an equal
            // size fits.
            if (freeSpace <= -1) {
                return true;
            }
            return videoSize <= freeSpace;
        }
    }
}
