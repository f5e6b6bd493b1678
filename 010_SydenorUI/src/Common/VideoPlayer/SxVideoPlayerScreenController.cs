/*
 * Plays a video through the AvrPlayer component for VideoPlayerScreen, drawing it with its own
 * camera beneath the dialog rather than into a texture. Awake builds the camera and player objects
 * and routes open results through an AvrPlayerOpenHandler to OnVideoReady or OnVideoOpenFail.
 * Playback is not handed to the player. While IsPlaying is set, Update reads the screen's slider
 * position, advances it by the elapsed frames and sets that as the player's target frame. It then
 * reports the frame through VideoPlays, which moves the slider for the next tick. Awake must run
 * before OpenVideo, Seek or Update touch the player.
 */
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Settings;
using Sydenor.UI.Common.Screens;
using PeldaRia.Video.SXPlayer;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sydenor.UI.Common.VideoPlayer
{

    public class SxVideoPlayerScreenController : AppScreenController, IVideoPlayerController
    {
        private AvrPlayer avrPlayer;
        private AvrPlayerOpenHandler openHandler;
        private List<string> videoUrls;

        private GameObject videoContainer;
        private VideoPlayerScreen screen;

        private AppSettingsManager appSettings;
        private IFeatureFlagManager featureFlagManager;

        public Action VideoReady { get; set; }
        public Action LoadingError { get; set; }
        public Action<float> VideoPlays { get; set; }
        public Action<bool> VideoToggles { get; set; }
        public bool IsPlaying { get; private set; }

        public float FrameRate => (float)avrPlayer.FrameRate;
        public float FrameCount => avrPlayer.FrameCount;

        protected override void Awake()
        {
            base.Awake();

            appSettings = IoC.Get<AppSettingsManager>();
            featureFlagManager = IoC.Get<IFeatureFlagManager>();
            screen = GetComponent<VideoPlayerScreen>();

            // Creating handler objects
            openHandler = new AvrPlayerOpenHandler()
            {
                VideoPrepared = OnVideoReady,
                VideoOpenFailed = OnVideoOpenFail,
            };

            // Creating video GameObjects
            videoContainer = new GameObject("VideoPlayer");
            videoContainer.layer = 9; // VideoPlayer layer
            var camera = videoContainer.AddComponent<Camera>();
            camera.depth = -1; // Drawing under the dialog so the video is only visible in the screen's area
            camera.clearFlags = CameraClearFlags.Depth;
            // Only bit 9 is set, so this camera draws just the objects on layer 9, which is where
            // the player object below is placed.
            camera.cullingMask = 1 << 9; // Only VideoPlayer layer

            var avrPlayerObj = new GameObject("AvrPlayer");
            avrPlayerObj.transform.parent = videoContainer.transform;
            avrPlayerObj.layer = 9; // VideoPlayer layer
            // The player is placed one unit ahead along the camera's forward axis so that it sits
            // inside the camera's view.
            avrPlayerObj.transform.localPosition = Vector3.forward;
            avrPlayer = avrPlayerObj.AddComponent<AvrPlayer>();

            avrPlayer.UseOcclusion = featureFlagManager.UseVideoOcclusion();

            // Registering callbacks
            avrPlayer.VideoOpenCompleted += openHandler.OnVideoOpenCompleted;
            avrPlayer.VideoReopenNeeded += openHandler.OnVideoReopenNeeded;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Unregistering callbacks
            avrPlayer.VideoOpenCompleted -= openHandler.OnVideoOpenCompleted;
            // These removals use the same handler delegates added in Awake, so the player events
            // are detached before the container and the player are destroyed.
            avrPlayer.VideoReopenNeeded -= openHandler.OnVideoReopenNeeded;

            // Destroying the video container object
            Destroy(videoContainer);
        }

        #region Player controller interface

        public void TogglePlay()
        {
            if (IsPlaying) Pause();
            else Play();
        }

        public void Seek(float pos)
        {
            avrPlayer.SetTargetFrame(pos);
        }

        /// <summary>
        /// Play and Pause only set IsPlaying and notify when the state really changes; the frames
        /// themselves are advanced in Update.
        /// </summary>
        private void Play()
        {
            if (!IsPlaying)
                VideoToggles?.Invoke(true);

            IsPlaying = true;
        }

        private void Pause()
        {
            if (IsPlaying)
                VideoToggles?.Invoke(false);

            IsPlaying = false;
        }

        public void OpenVideo(List<string> urls)
        {
            videoUrls = urls;

            var settings = appSettings.Load();

            // The start index passed to the player is 1 when two or more URLs are given and 0 for
            // a single URL.
            var startIdx = Math.Min(1, urls.Count - 1);
            avrPlayer.OpenVideoAsync(urls, startIdx, settings.VideoHWAcceleration);
        }

        public void Retry()
        {
            // Reopens the list stored by the last OpenVideo call, so OpenVideo must have run
            // first.
            OpenVideo(videoUrls);
        }

        #endregion

        protected void Update()
        {
            if (IsPlaying)
            {
                if (screen.CurrentFrame < screen.FrameCount)
                {
                    // Advances by the elapsed frames: at 30 fps and a 0.02 s frame time the
                    // position grows by 0.6, so frame 100 becomes 100.6.
                    var frame = screen.CurrentFrame + FrameRate * Time.deltaTime;
                    if (frame > screen.FrameCount)
                    {
                        // The frame is clamped to the screen's slider maximum, so the next Update
                        // sees the end and pauses.
                        frame = screen.FrameCount;
                    }
                    avrPlayer.SetTargetFrame(frame);
                    VideoPlays?.Invoke(frame);
                }
                else Pause(); // Video reached the end
            }
        }

        private void OnVideoReady()
        {
            // Starts at the first frame so the opening image shows before playback begins.
            avrPlayer.SetTargetFrame(0.0f);
            VideoReady?.Invoke();
        }

        private void OnVideoOpenFail()
        {
            LoadingError?.Invoke();
        }
    }
}
