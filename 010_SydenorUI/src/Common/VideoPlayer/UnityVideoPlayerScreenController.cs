/*
 * Plays a single video with Unity's VideoPlayer into a render texture that VideoPlayerScreen shows
 * in a raw image. Awake creates the player and hooks its preparation and error events. Once the
 * video is prepared, VideoPrepared sizes a texture to fit the screen and raises VideoReady. Seek
 * requests are held back and applied in Update only after input settles; otherwise Update reports
 * the current frame while playing and tracks the furthest time reached. Analytics mark the open in
 * OpenVideo, and on destroy they report how far the video got and how many seeks were applied.
 */
using Caliburn.Micro;
using NLog;
using Sydenor.UI.Common.Screens;
using Sydenor.UI.UIToolkit.Common.Analytics;
using PeldaRia.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Video;

namespace Sydenor.UI.Common.VideoPlayer
{
    public class UnityVideoPlayerScreenController : AppScreenController, IVideoPlayerController
    {
        private UnityEngine.Video.VideoPlayer videoPlayer;
        private string videoUrl;
        private string videoName;

        /// <summary>
        /// float.MinValue in both seek fields means no seek is pending; IsSeeking needs both fields
        /// to differ from it.
        /// </summary>
        private float seekTime = float.MinValue;
        private float seekPosition = float.MinValue;
        /// <summary>
        /// Counts the seeks actually applied to the player, not the Seek calls, and feeds the close
        /// analytics.
        /// </summary>
        private int seekCount = 0;
        /// <summary>
        /// Furthest playback time in seconds seen by Update, used for the progress percentage on
        /// close.
        /// </summary>
        private double maxTimeSeen = 0;

        private bool IsSeeking => seekTime != float.MinValue && seekPosition != float.MinValue;

        private GameObject videoContainer;

        public Action VideoReady { get; set; }
        public Action LoadingError { get; set; }
        public Action<float> VideoPlays { get; set; }
        public Action<bool> VideoToggles { get; set; }

        #region Player controller interface

        public bool IsPlaying => videoPlayer.isPlaying;
        public float FrameRate => videoPlayer.frameRate;
        public float FrameCount => videoPlayer.frameCount;
        public RenderTexture TargetTexture => videoPlayer.targetTexture;

        #endregion

        protected override void Awake()
        {
            base.Awake();

            videoContainer = new GameObject("VideoPlayer");
            videoPlayer = videoContainer.AddComponent<UnityEngine.Video.VideoPlayer>();
            videoPlayer.gameObject.layer = 5; // UI layer
            videoPlayer.prepareCompleted += VideoPrepared;
            videoPlayer.errorReceived += (_, _) =>
            {
                // After destruction the error is dropped instead of raised to a screen that may be
                // gone.
                if (IsDestroyed)
                {
                    return;
                }

                LoadingError?.Invoke();
            };
            videoPlayer.renderMode = VideoRenderMode.RenderTexture;
            videoPlayer.skipOnDrop = false; // true makes seek to not work
        }

        private void VideoPrepared(UnityEngine.Video.VideoPlayer source)
        {
            if (IsDestroyed)
            {
                return;
            }

            var screen = GetComponent<VideoPlayerScreen>();

            float width;
            float height;

            // Fits the video inside the screen and keeps its aspect: a 1920x1080 screen (1.78)
            // with a 4:3 video (1.33) takes the else branch, giving height 1080 and width 1440.
            var screenAspect = screen.Width / screen.Height;
            var videoAspect = (float)videoPlayer.width / videoPlayer.height;

            if (videoAspect > screenAspect)
            {
                width = screen.Width;
                height = width / videoAspect;
            }
            else
            {
                height = screen.Height;
                width = height * videoAspect;
            }

            // The texture can only be created after preparation, because it needs the video's own
            // width and height. VideoReady follows so the screen can pick up TargetTexture.
            videoPlayer.targetTexture = CreateRenderTexture((int)width, (int)height);

            VideoReady?.Invoke();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Runs before the container is destroyed so the progress analytics can still read the
            // player's time and length.
            ReleaseRenderTexture();

            videoPlayer.prepareCompleted -= VideoPrepared;
            videoPlayer.errorReceived -= (_, _) => LoadingError?.Invoke();
            Destroy(videoContainer);
        }

        #region Update

        private void Update()
        {
            if (IsSeeking)
            {
                // Each Seek call resets seekTime, so while the slider is dragged only the last
                // position is applied, once 0.1 s pass with no new call.
                if (Time.time - seekTime > 0.1f)
                {
                    videoPlayer.frame = (long)seekPosition;
                    seekTime = float.MinValue;
                    seekPosition = float.MinValue;

                    seekCount++;
                }
                // While a seek is pending, no frame is reported and maxTimeSeen does not change.
                return;
            }

            if (IsPlaying)
            {
                VideoPlays?.Invoke(videoPlayer.frame);
            }

            maxTimeSeen = Math.Max(videoPlayer.time, maxTimeSeen);
        }

        #endregion

        #region Player controller interface

        public void TogglePlay()
        {
            if (IsPlaying) videoPlayer.Pause();
            else videoPlayer.Play();

            // Reports the player's state as it reads after Play or Pause.
            VideoToggles?.Invoke(IsPlaying);
        }

        public void Seek(float position)
        {
            seekTime = Time.time;
            seekPosition = position;
        }

        public void OpenVideo(List<string> urls)
        {
            // Missing URLs are logged but not rejected; a null list yields a null URL, and the
            // method then returns below.
            if (urls.IsNullOrEmpty())
            {
                log.Error("Expected some video URL");
            }

            // Only the first URL is used; any further URLs are ignored.
            videoUrl = urls?.FirstOrDefault();

            videoPlayer.url = videoUrl;

            if (string.IsNullOrEmpty(videoUrl))
            {
                // video player in editor-mode doesn't assign `url`
                return;
            }

            try
            {
                Uri uri = new Uri(videoUrl);
                // The file name from the URL's path names the video in analytics; an unparsable
                // URL becomes "unknown".
                videoName = Path.GetFileName(uri.LocalPath);
            }
            catch (Exception ex)
            {
                log.Error($"Cannot parse video URL: {videoUrl}", ex);
                videoName = "unknown";
            }

            "custom-video-player".Fire($"video-opened/video/{videoName}");
        }

        public void Retry()
        {
            // The counters restart so the close analytics describe only the reopened session.
            seekCount = 0;
            maxTimeSeen = 0;

            OpenVideo(new List<string>() { videoUrl });
        }

        #endregion

        #region Rendering

        private RenderTexture CreateRenderTexture(int width, int height)
        {
            var renderTexture = new RenderTexture(width, height, 0, RenderTextureFormat.ARGB32, 0);
            renderTexture.filterMode = FilterMode.Bilinear;
            renderTexture.wrapMode = TextureWrapMode.Clamp;
            renderTexture.useMipMap = false;
            // Returns null when the texture cannot be created.
            return renderTexture.Create() ? renderTexture : null;
        }

        private void ReleaseRenderTexture()
        {
            try
            {
                // Percentage of the video reached: 45 s seen of a 60 s video gives 75. Any
                // exception here is logged, so the texture is still released below.
                int progress = (int)Math.Round((maxTimeSeen / videoPlayer.length) * 100);
                $"custom-video-player".Fire($"video-closed/video/{videoName}/progress/{progress}/seek-count/{seekCount}");
            }
            catch (Exception ex)
            {
                log.Error($"Error while calculating video progress for analytics", ex);
            }

            videoPlayer.targetTexture?.Release();
        }

        #endregion
    }
}
