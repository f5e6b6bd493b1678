/*
 * Plays a video through an AvrPlayer component and drives its playback clock from Unity's frame
 * loop. Awake builds a separate camera and player object on layer 9 and wires the open handler's
 * callbacks. OpenVideo starts an asynchronous open; OnVideoReady or OnVideoOpenFail then passes
 * the result on through the VideoReady or LoadingError actions. While IsPlaying is true, Update
 * moves currentFrame forward from the frame rate and hands it to the player, so this class sets
 * the playback speed. Output goes either to a RenderTexture that this class creates and releases,
 * or to rectangle rendering.
 */
using System;
using System.Collections.Generic;
using Caliburn.Micro;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Settings;
using PeldaRia.Utils;
using PeldaRia.Video.SXPlayer;
using UnityEngine;

namespace Sydenor.UI.UIToolkit.Video
{
    public class SxVideoPlayerController : MonoBehaviour, IVideoPlayerController
    {
        public Action VideoReady { get; set; }
        public Action LoadingError { get; set; }
        public Action<float> VideoPlays { get; set; }
        public Action<bool> VideoToggles { get; set; }

        private AvrPlayer avrPlayer;
        private AvrPlayerOpenHandler openHandler;
        /// <summary>
        /// Kept so Retry can reopen the same list.
        /// </summary>
        private List<string> videoUrls;
        private GameObject videoContainer;
        private AppSettingsManager appSettings;

        /// <summary>
        /// Playback position in frames, which can be fractional. Update moves it forward, and Seek
        /// and OnVideoReady overwrite it.
        /// </summary>
        private float currentFrame;
        private RenderTexture targetTexture;
        private IFeatureFlagManager featureFlagManager;
        
        private void Awake()
        {
            appSettings = IoC.Get<AppSettingsManager>();
            featureFlagManager = IoC.Get<IFeatureFlagManager>();
            
            openHandler = new AvrPlayerOpenHandler
            {
                VideoPrepared = OnVideoReady,
                VideoOpenFailed = OnVideoOpenFail,
            };

            // For rendering to the target texture
            videoContainer = new GameObject("VideoPlayer");
            // The layer matches the camera's culling mask below, so this camera sees the player
            // object and nothing on other layers.
            videoContainer.layer = 9;

            var videoContainerCamera = videoContainer.AddComponent<Camera>();

            // Background must be the first frame rendered, to be visible behind the scene.
            videoContainerCamera.depth = -1;
            videoContainerCamera.clearFlags = CameraClearFlags.SolidColor;
            videoContainerCamera.cullingMask = 1 << 9; // Only render image on target texture

            var videoPlayerObject = new GameObject("AvrPlayer");
            videoPlayerObject.transform.parent = videoContainer.transform;
            videoPlayerObject.layer = 9;
            // Places the player one unit in front of the container camera, along the direction it
            // looks.
            videoPlayerObject.transform.localPosition = Vector3.forward;

            avrPlayer = videoPlayerObject.AddComponent<AvrPlayer>();
            avrPlayer.UseOcclusion = featureFlagManager.UseVideoOcclusion();
            
            // Each subscription here is removed in OnDestroy.
            avrPlayer.VideoOpenCompleted += openHandler.OnVideoOpenCompleted;
            avrPlayer.VideoReopenNeeded += openHandler.OnVideoReopenNeeded;
        }

        private void OnDestroy()
        {
            // Unsubscribing before the container is destroyed keeps the player's events from
            // calling into this destroyed controller.
            avrPlayer.VideoOpenCompleted -= openHandler.OnVideoOpenCompleted;
            avrPlayer.VideoReopenNeeded -= openHandler.OnVideoReopenNeeded;

            // Clear renderer
            avrPlayer.OutputTexture = null;

            if (targetTexture != null)
                targetTexture.Release();

            videoContainer.Destroy(false);
        }

        public void TogglePlay()
        {
            // Play and Pause raise VideoToggles only when the state actually changes, so calling
            // Play while playing raises nothing.
            if (IsPlaying)
                Pause();
            else
                Play();
        }

        public void Seek(float pos)
        {
            // Leaves IsPlaying unchanged. When paused, the player shows the frame but Update does
            // not move past it.
            currentFrame = pos;
            avrPlayer.SetTargetFrame(pos);
        }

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

        public bool IsPlaying { get; private set; }
        public float FrameRate => (float)avrPlayer.FrameRate;
        public float FrameCount => avrPlayer.FrameCount;

        public void OpenVideo(List<string> urls)
        {
            videoUrls = urls;
            var settingsData = appSettings.Load();
            // Example: one URL gives Math.Min(1, 0) = 0 frames to skip, and two or more URLs give
            // 1.
            int skipFrames = Math.Min(1, urls.Count - 1);
            // The hardware acceleration flag is read from freshly loaded settings on every open,
            // Retry included.
            avrPlayer.OpenVideoAsync(urls, skipFrames, settingsData.VideoHWAcceleration);
        }

        public RenderTexture SetRenderToTexture()
        {
            avrPlayer.RenderMode = SXPlayerRenderMode.RenderTexture;
            // Sized to the player's current FrameSize, with a 24-bit depth buffer. The caller gets
            // this texture to display.
            targetTexture = new RenderTexture(avrPlayer.FrameSize.x, avrPlayer.FrameSize.y, depth: 24);

            avrPlayer.OutputTexture = targetTexture;

            return targetTexture;
        }

        public void SetRenderToBackground()
        {
            avrPlayer.RenderMode = SXPlayerRenderMode.Rectangles;

            avrPlayer.OutputTexture = null;
            
            if (targetTexture != null)
            {
                // Released and set to null, so OnDestroy does not release it a second time.
                targetTexture.Release();
                targetTexture = null;
            }
        }

        public void Retry()
        {
            OpenVideo(videoUrls);
        }

        private void Update()
        {
            if (!IsPlaying)
                return;

            // Example: at 30 fps and a 0.016 s frame, currentFrame moves forward 0.48 frames. The
            // Math.Min stops it at FrameCount, and the next Update then pauses, which raises
            // VideoToggles(false).
            if (currentFrame < FrameCount)
            {
                currentFrame = Math.Min(currentFrame + FrameRate * Time.deltaTime, FrameCount);
                avrPlayer.SetTargetFrame(currentFrame);
                VideoPlays?.Invoke(currentFrame);
            }
            else
                Pause();
        }

        private void OnVideoReady()
        {
            // SXPlayer state is currently paused on first frame, we seek to the first frame to update the state to stopped.
            currentFrame = 0;
            avrPlayer.SetTargetFrame(0);

            // Listeners are notified only after the position is reset to frame 0.
            VideoReady?.Invoke();
        }

        private void OnVideoOpenFail()
        {
            LoadingError?.Invoke();
        }
    }
}
