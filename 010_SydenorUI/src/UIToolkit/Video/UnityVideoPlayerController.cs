/*
 * Plays one video from a URL through a Unity VideoPlayer on a child object it creates, renders it
 * into a RenderTexture and reports progress through the four Action callbacks. OpenVideo starts
 * preparation, and VideoPrepared builds the texture before raising VideoReady, so a listener can
 * read TargetTexture from that point on. Seek only records a request, and Update applies it once
 * seek calls stop for 0.1 seconds. On destroy, an analytics event reports the furthest playback
 * time reached and the number of applied seeks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using PeldaRia.Logging;
using PeldaRia.Utils;
using Sydenor.UI.UIToolkit.Common.Analytics;
using UnityEngine;
using UnityEngine.Video;

namespace Sydenor.UI.UIToolkit.Video
{
    public class UnityVideoPlayerController : MonoBehaviour, IVideoPlayerController
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        private VideoPlayer videoPlayer;
        private string videoUrl;
        private string videoName;
        /// <summary>
        /// Counts seeks actually applied in Update, not Seek calls.
        /// </summary>
        private int seekCount = 0;
        /// <summary>
        /// -float.MaxValue in both seek fields means no seek is pending, as IsSeeking checks.
        /// </summary>
        private float seekTime = -float.MaxValue;
        private float seekPosition = -float.MaxValue;
        /// <summary>
        /// Furthest playback time in seconds, used for the progress percentage on close.
        /// </summary>
        private double maxTimeSeen = 0;
        private GameObject videoContainer;

        public Action VideoReady { get; set; }
        public Action LoadingError { get; set; }
        public Action<float> VideoPlays { get; set; }
        public Action<bool> VideoToggles { get; set; }

        private bool IsSeeking => seekTime != -float.MaxValue && seekPosition != -float.MaxValue;
        public bool IsPlaying => videoPlayer.isPlaying;
        public float FrameRate => (float)videoPlayer.frameRate;
        public float FrameCount => videoPlayer.frameCount;
        public RenderTexture TargetTexture => videoPlayer.targetTexture;

        /// <summary>
        /// Unity's overloaded == makes a destroyed component compare equal to null, so player
        /// callbacks that arrive after destruction are ignored.
        /// </summary>
        private bool IsDestroyed => this == null;

        void Awake()
        {
            videoContainer = new GameObject("VideoPlayer");
            videoPlayer = videoContainer.AddComponent<VideoPlayer>();
            videoPlayer.gameObject.layer = 5;
            videoPlayer.prepareCompleted += VideoPrepared;
            videoPlayer.errorReceived += (_, _) =>
            {
                if (IsDestroyed)
                {
                    return;
                }
                
                LoadingError?.Invoke();
            };
            videoPlayer.renderMode = VideoRenderMode.RenderTexture;
            videoPlayer.skipOnDrop = false;
        }

        void VideoPrepared(VideoPlayer source)
        {
            if (IsDestroyed)
            {
                return;
            }

            // The texture matches the prepared video's size and must be set before VideoReady,
            // because listeners fetch it through SetRenderToTexture; it is null if Create fails.
            videoPlayer.targetTexture = CreateRenderTexture((int)source.width, (int)source.height);
            VideoReady?.Invoke();
            VideoToggles?.Invoke(videoPlayer.isPlaying);
        }

        void OnDestroy()
        {
            ReleaseRenderTexture();
            videoPlayer.prepareCompleted -= VideoPrepared;
            videoPlayer.errorReceived -= (_, _) =>
            {
                LoadingError?.Invoke();
            };
            
            Destroy(videoContainer);
        }

        void Update()
        {
            if (IsSeeking)
            {
                // Each Seek call resets seekTime, so during a drag only the last position is
                // applied: calls at 1.00, 1.05 and 1.08 seconds apply the 1.08 position on the
                // first frame after 1.18.
                if (Time.time - seekTime > 0.1f)
                {
                    videoPlayer.frame = (long)seekPosition;
                    seekTime = -float.MaxValue;
                    seekPosition = -float.MaxValue;
                    seekCount++;
                }

                // While a seek is pending, no progress is reported and maxTimeSeen is not updated.
                return;
            }
            else
            {
                if (IsPlaying)
                {
                    VideoPlays?.Invoke(videoPlayer.frame);
                }
            }

            // Keeps the maximum, so seeking backwards does not lower the reported progress.
            maxTimeSeen = Math.Max(videoPlayer.time, maxTimeSeen);
        }

        public void TogglePlay()
        {
            if (IsPlaying)
            {
                videoPlayer.Pause();
            }
            else
            {
                videoPlayer.Play();
            }

            VideoToggles?.Invoke(IsPlaying);
        }

        public void Seek(float position)
        {
            seekTime = Time.time;
            seekPosition = position;
        }

        public void OpenVideo(List<string> urls)
        {
            if (urls.IsNullOrEmpty())
            {
                Log.Error("Expected some video URL");
            }
            
            videoUrl = urls.FirstOrDefault();
            videoPlayer.url = videoUrl; 
            if (string.IsNullOrEmpty(videoUrl))
            {
                return;
            }

            try
            {
                var uri = new Uri(videoUrl);
                // The video name is the last path segment, so a path ending in clip.mp4 gives
                // clip.mp4; an unparsable URL gives "unknown" instead.
                videoName = System.IO.Path.GetFileName(uri.LocalPath);
            }
            catch (Exception e)
            {
                Log.Error(e, "Cannot parse video URL: {VideoUrl}", videoUrl);
                videoName = "unknown";
            }

            "custom-video-player".Fire($"video-opened/video/{videoName}");
            videoPlayer.Prepare();
        }

        public void Retry()
        {
            // Clears the counters so the close event describes only the retried session, then
            // reopens the stored URL.
            seekCount = 0;
            maxTimeSeen = 0;
            OpenVideo(new List<string>{videoUrl});
        }

        private RenderTexture CreateRenderTexture(int width, int height)
        {
            var result = new RenderTexture(width, height, 0)
            {
                filterMode = FilterMode.Bilinear,
                wrapMode = TextureWrapMode.Clamp,
                useMipMap = false
            };
            if (result.Create())
            {
                return result;
            }

            return null;
        }

        private void ReleaseRenderTexture()
        {
            try
            {
                // For example, 45 seconds seen of a 90-second video gives 50.
                int progress = (int)Math.Round(maxTimeSeen / videoPlayer.length * 100);
                "custom-video-player".Fire($"video-closed/video/{videoName}/progress/{progress}/seek-count/{seekCount}");
            }
            catch (Exception e)
            {
                Log.Error(e, "Error while calculating video progress for analytics");
            }

            videoPlayer.targetTexture?.Release();
        }

        /// <summary>
        /// Returns the texture created in VideoPrepared, so it has a value only after preparation
        /// completes.
        /// </summary>
        public RenderTexture SetRenderToTexture()
        {
            return TargetTexture;
        }
    }
}
