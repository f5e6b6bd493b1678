/*
 * Sets up the route video for a training session as a Unity RouteVideo component, plus the
 * analytics and header logging around it. When both a downloaded file and its video info exist,
 * the video plays from that file; otherwise stream URLs are chosen from the route's playable
 * videos according to the saved quality settings. InitVideo starts a timer, and PreparationStatus
 * reads it to report Success, VideoTimeout or Preparing. Messages from the event aggregator
 * rebuild the stream tracks when video quality changes and reopen the current URLs when hardware
 * acceleration is toggled, and each handler then raises VideoSettingsChanged. Dispose
 * unsubscribes, clears listeners and destroys the video GameObject.
 */
using Sydenor.Http;
using Sydenor.Http.Core;
using Sydenor.Http.Operation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.Http.RequestManager;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Route.Video;
using Sydenor.Backend.Route.Video.Selection;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.Backend.Training.Settings;
using Sydenor.Backend.User;
using Sydenor.UI.Menu.Settings;
using Sydenor.UI.Sys.RemoteAnalytics;
using Sydenor.UI.Sys.RemoteAnalytics.Basic;
using Sydenor.UI.Sys.Video;
using PeldaRia.Analytics;
using PeldaRia.Logging;
using PeldaRia.Utils;
using PeldaRia.Utils.Clocks;
using PeldaRia.Utils.Threading;
using PeldaRia.Video.SXPlayer;
using UnityEngine;
using ILogger = NLog.ILogger;

namespace Sydenor.UI.Training.OrchestratedTraining.Controllers
{
    public class RouteVideoOrchestratedController : IOrchestratedController, IOrchestratedPreparable, IDisposable,
        IHandle<VideoQualityChangedMessage>,
        IHandle<VideoHWAccelerationChangedMessage>
    {
        /// <summary>
        /// Measured in seconds, because HasTimedOut compares it with Clock.SecondsSince of the
        /// moment InitVideo started.
        /// </summary>
        private const float PrepareTimeout = 40;
        private readonly RouteVideoManager routeVideoManager;
        private readonly AppSettingsManager appSettingsManager;
        private readonly IRouteVideoSelector routeVideoSelector;
        private readonly IUserSettingsManager userSettingsManager;
        private readonly TrainingScreenSettings settings;
        private readonly IVideoPlayerUsedEventDataCollector videoPlayerUsedEventDataCollector;
        private readonly IEventAggregator messenger;
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        /// <summary>
        /// Stays null until InitVideo runs, so before that HasTimedOut is false and the status
        /// stays Preparing.
        /// </summary>
        private TimeSpan? startInitVideoTimestamp;

        public bool IsVideoStreamed => Video != null && Video.VideoSource == VideoSource.Stream;

        public VideoPlayerControl VideoPlayerControl => Video != null ? Video.VideoPlayerControl : null;
        public RouteVideo Video { get; private set; }

        private bool IsPrepared => Video != null && Video.Prepared;

        /// <summary>
        /// Example: InitVideo runs at 100 s and the video is still unprepared at 141 s, so 40 &lt;
        /// 41 and this is true. A prepared video never counts as timed out.
        /// </summary>
        private bool HasTimedOut => !IsPrepared && startInitVideoTimestamp.HasValue &&
                                    PrepareTimeout < Clock.SecondsSince(startInitVideoTimestamp.Value);

        /// <summary>
        /// Success is checked first, so a video that finishes preparing after the 40 s limit still
        /// reports Success.
        /// </summary>
        public OrchestratedPreparationStatus PreparationStatus =>
            IsPrepared ? OrchestratedPreparationStatus.Success :
            HasTimedOut ? OrchestratedPreparationStatus.VideoTimeout :
            OrchestratedPreparationStatus.Preparing;

        /// <summary>
        /// Raised after either settings message is handled, even when the video itself was not
        /// reconfigured.
        /// </summary>
        public event Action VideoSettingsChanged;

        public RouteVideoOrchestratedController(
            RouteVideoManager routeVideoManager,
            AppSettingsManager appSettingsManager,
            IRouteVideoSelector routeVideoSelector,
            IUserSettingsManager userSettingsManager,
            IAnalyticEventManager analyticEventManager,
            TrainingScreenSettings settings,
            IEventAggregator messenger)
        {
            this.routeVideoManager = routeVideoManager;
            this.appSettingsManager = appSettingsManager;
            this.routeVideoSelector = routeVideoSelector;
            this.userSettingsManager = userSettingsManager;
            this.settings = settings;
            this.messenger = messenger;
            videoPlayerUsedEventDataCollector = new BasicVideoPlayerUsedEventDataCollector(analyticEventManager);
            // Subscribing here lets the two explicit Handle methods receive messages for the whole
            // life of the controller, until Dispose unsubscribes.
            messenger.Subscribe(this);
        }

        /// <summary>
        /// Must run before Seek or the settings handlers can act on the video. It builds the
        /// GameObject and component, picks the file or the stream source, applies multi-lap data
        /// and sends the player-used analytics event.
        /// </summary>
        public RouteVideo InitVideo()
        {
            startInitVideoTimestamp = Clock.Now;
            var go = new GameObject("Video") { layer = 9 };
            // This local holds the app settings and hides the field of the same name, so training
            // settings are reached through this.settings in the rest of the method.
            var settings = appSettingsManager.Load();

            Video = go.AddComponent<RouteVideo>();
            Video.SetVideoPoints(this.settings.Route.VideoPoints);

            var containsVideoFile = routeVideoManager.ContainsVideoFile(this.settings.Route.Id);
            var videoInfo = routeVideoManager.GetVideoInfo(this.settings.Route.Id);
            // The local file is used only when both the file and its info are present; in every
            // other case the video streams.
            var isFullQualityVideoAvailable = containsVideoFile && videoInfo != null;
            // Stays 0 when the stream selection finds no playable video, and that 0 is what the
            // analytics event then reports.
            int videoQuality = 0;

            if (isFullQualityVideoAvailable)
            {
                var videoFilePath = routeVideoManager.GetVideoFilePath(this.settings.Route.Id);
                Video.VideoGeneration = videoInfo.Generation;
                Video.VideoFps = videoInfo.Fps;
                Video.SetShaderVariantForGeneration(videoInfo.Generation);
                // A downloaded file is a single track, so it gets a one-element magnitude list
                // that matches its single URL.
                Video.SetPolarMaxMagnitudes(new List<double?> { videoInfo.OpticalFlowMaxCodedMagnitude });
                Video.SetVideoUrl(videoFilePath, VideoSource.File);
                videoQuality = videoInfo.Quality;
                Log.Info("Setup video player videourl: {Uri} quality: {Quality}", videoFilePath, videoInfo.Quality);
            }
            else
            {
                // A file without its info cannot be set up, so it is deleted and this run falls
                // back to streaming.
                if (containsVideoFile && videoInfo == null)
                {
                    Log.Warn("Video file downloaded but its video info file not exist!");
                    routeVideoManager.DeleteVideo(this.settings.Route.Id);
                }
                SetupVideoStreamUrl(settings, out videoQuality);
            }

            // Multi-lap rides pass the lap count and the lap length in meters, so the video can
            // map distances across laps.
            if (this.settings.IsMultiLap())
            {
                Video.SetMultiLap(this.settings.EventData.Laps, this.settings.Route.RouteOverview.LapDistanceMeters);
            }

            // The analytics event is sent without being awaited. It records the route, the
            // reported quality and whether a downloaded file was used.
            videoPlayerUsedEventDataCollector
                .WithRoutId(this.settings.Route.Id)
                .WithVideoQuality(videoQuality)
                .WithDownloadedVideo(isFullQualityVideoAvailable)
                .SendAsync().AsyncCall();

            return Video;
        }

        public void Seek(float frame)
        {
            if (Video == null)
            {
                Log.Warn("Trying to seek video but video is null!");
                return;
            }
            Video.VideoPlayer.Seek(frame);
        }

        /// <summary>
        /// Chooses the stream tracks and a starting index, then loads them into Video, so Video
        /// must already exist. It is used both at init and when the quality setting changes.
        /// </summary>
        private void SetupVideoStreamUrl(AppSettingsData appSettingsData, out int quality)
        {
            var routeVideoSelection = routeVideoSelector.Select(settings.Route);
            // With nothing playable, quality is set to 0 and no URL is given to the video.
            if (!routeVideoSelection.HasPlayableVideo)
            {
                Log.Warn("No playable stream video found for the route! [Route: {Route}]", settings.Route.Id);
                quality = 0;
                return;
            }
            
            // A saved quality of 0 or less falls back to 720.
            int targetQuality = appSettingsData.VideoQuality > 0 ? appSettingsData.VideoQuality : 720;
            List<RouteVideoData> targetVideos;
            int selectedVideoIndex;
            if (appSettingsData.VideoAutoQuality)
            {
                // Auto mode keeps every playable video and starts at the second entry, or at the
                // only one. Example: with 3 videos, Math.Min(1, 2) gives index 1; with 1 video,
                // Math.Min(1, 0) gives 0.
                targetVideos = routeVideoSelection.PlayableVideos.ToList();
                selectedVideoIndex = Math.Min(1, targetVideos.Count - 1); // Auto quality should start from 720p or minimum
            }
            else
            {
                // Manual mode keeps the videos up to the target quality, falls back to the first
                // playable video when none qualify, and starts at the last kept entry. Example:
                // with 2 kept videos the index is 1.
                targetVideos = routeVideoSelection.GetVideosUpTo(targetQuality);
                if (targetVideos.Count == 0)
                {
                    targetVideos.Add(routeVideoSelection.PlayableVideos[0]);
                }
                selectedVideoIndex = targetVideos.Count - 1; // The maximum quality we can achieve based on the user settings
            }

            // In auto mode this is the last playable video, which may not be the one selected at
            // start.
            quality = targetVideos[^1].Quality; // The maximum we can achieve with the current route

            var videoUrlList = targetVideos.Select(v => v.Url).ToList();
            Video.VideoGeneration = routeVideoSelection.Generation;
            // The FPS comes from the selected track, not from the highest one.
            Video.VideoFps = targetVideos[selectedVideoIndex].Fps;
            Video.SetShaderVariantForGeneration(routeVideoSelection.Generation);
            // One magnitude per track, in the same order as videoUrlList, so index i of each list
            // describes the same video.
            Video.SetPolarMaxMagnitudes(targetVideos.Select(v => v.OpticalFlowMaxCodedMagnitude).ToList());
            Video.SetVideoUrl(videoUrlList, selectedVideoIndex, VideoSource.Stream);
            Log.Info("Setup video player videourl: {Uri}", string.Join(", ", videoUrlList));

            // Runs without being awaited, so header logging never delays video setup.
            LogVideoHttpResponseHeaders(videoUrlList).AsyncCall();
        }

        /// <summary>
        /// Sends one HEAD request per URL, one after another, on the Videos queue and reads headers
        /// only. The CDN cache status and storage class of each URL are stored in SXPlayer's static
        /// dictionaries.
        /// </summary>
        private async Task LogVideoHttpResponseHeaders(List<string> urls, CancellationToken ct = default)
        {
            try
            {
                if (urls == null || urls.Count == 0)
                {
                    return;
                }
                IHttpRequestManager httpRequestManager = IoC.Get<IHttpRequestManager>();
                var responses = new List<(string url, HttpResponseMessage response)>();
                foreach (var url in urls)
                {
                    var req = new HttpRequestOperation(new HttpRequestMessage(HttpMethod.Head, url), HttpCompletionOption.ResponseHeadersRead, ct);
                    var response = await httpRequestManager.AddOperation(req, QueueId.Videos).ConfigureAwait(false);
                    responses.Add((url, response));
                }

                foreach (var (url, response) in responses)
                {
                    string cacheStatus = null;
                    if (response.Headers.TryGetValues("X-Cache-Status", out var cacheStatusValues))
                    {
                        cacheStatus = string.Join(",", cacheStatusValues);
                    }

                    string storageClass = null;
                    if (response.Headers.TryGetValues("x-goog-storage-class", out var storageClassValues))
                    {
                        storageClass = string.Join(",", storageClassValues);
                    }
                    // A missing header is stored as null, which replaces any earlier value for
                    // that URL.
                    SXPlayer.MediaCdnCacheStatus[url] = cacheStatus;
                    SXPlayer.MediaCdnStorageClass[url] = storageClass;
                }
            }
            catch (Exception ex)
            {
                // On any failure the entries for all these URLs are removed, so a partial set of
                // values does not stay behind.
                foreach (var url in urls)
                {
                    SXPlayer.MediaCdnCacheStatus.Remove(url);
                    SXPlayer.MediaCdnStorageClass.Remove(url);
                }
                Log.Warn("Video HTTP response headers check failed: {Message}", ex.Message);
            }
        }
        
        // VideoQuality option changed while app was running, we need to reInit video URL if needed
        void IHandle<VideoQualityChangedMessage>.Handle(VideoQualityChangedMessage message)
        {
            // Only streamed video is rebuilt. A file-based video keeps its file, and the quality
            // value returned here is discarded.
            if (Video != null && Video.VideoSource == VideoSource.Stream)
            {
                var settings = appSettingsManager.Load();
                SetupVideoStreamUrl(settings, out var quality);
            }

            VideoSettingsChanged.SafeInvoke(handler => handler.Invoke());
        }
        
        // HardwareAcceleration option changed while app was running, we need to reInit video URL if needed
        void IHandle<VideoHWAccelerationChangedMessage>.Handle(VideoHWAccelerationChangedMessage message)
        {
            // Only an AvrPlayerApp is reopened. The hardware-acceleration flag is set first, then
            // the same URLs are loaded again with the current default track index, so playback
            // stays on the same quality.
            if (Video.VideoPlayer is AvrPlayerApp avp)
            {
                var selectedVideoUrls = Video.SelectedVideoUrls;
                // With no URLs selected there is nothing to reopen, and listeners are not
                // notified.
                if (selectedVideoUrls.IsNullOrEmpty())
                {
                    return;
                }
                var trackIndex = avp.VideoOpenParameters.DefaultTrackIndex;
                avp.UseHardwareAcceleration = message.IsOn;
                Video.SetVideoUrl(selectedVideoUrls, trackIndex, Video.SelectedVideoSource);
                Log.Info("Setup video player videourl: {Uri}, HW acceleration: {HWAcceleration}", string.Join(", ", selectedVideoUrls), message.IsOn);
            }

            VideoSettingsChanged.SafeInvoke(handler => handler.Invoke());
        }

        public void Dispose()
        {
            messenger.Unsubscribe(this);
            VideoSettingsChanged = null;
            // Setting Video to null makes IsPrepared false and makes Seek log a warning instead of
            // acting.
            if (Video != null)
            {
                UnityEngine.Object.Destroy(Video.gameObject);
                Video = null;
            }
        }
    }
}
