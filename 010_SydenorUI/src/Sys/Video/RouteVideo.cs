/*
 * Hosts route video playback in a Unity scene. On Awake it builds a video player through the
 * injected factory, a camera that renders only the player's layer, and a VideoPlayerControl that
 * reads speed and distance back from this component. Callers then supply sync points with
 * SetVideoPoints and a source with SetVideoUrl, and Update does nothing until the sync points
 * exist. After that, Update lets the control retarget the player each frame while no AR route is
 * set. It also caps the AVR player's track index at the current graphics quality maximum.
 * Player-specific options are applied through type checks on AvrPlayerApp and SXPlayer.
 */
namespace Sydenor.UI.Sys.Video
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Backend.FeatureFlags;
    using Backend.Route.Detail;
    using Backend.Settings;
    using RemoteAnalytics;
    using global::PeldaRia.AR;
    using global::PeldaRia.UI.Controller;
    using global::PeldaRia.Video;
    using global::PeldaRia.Video.SXPlayer;
    using Sydenor.Backend.Training.Riders;
    using UnityEngine;

    public class RouteVideo : MonoBehaviourWithLog, ISpeedSource, IDistanceSource, IVideoPlayerAnalyticsData
    {
        GameObject videoPlayerGo;
        
        IVideoPlayerFactory playerFactory;
        
        AppSettingsManager appSettings;
        
        IFeatureFlagManager featureFlagManager;

        public VideoPlayerControl VideoPlayerControl { get; private set; }

        public IVideoPlayer VideoPlayer { get; private set; }

        public string Name => VideoPlayer?.GetType().Name ?? string.Empty;

        public IRouteRider Rider { get; set; }

        public Camera UnityCamera { get; private set; }

        public VideoSource SelectedVideoSource { get; private set; }

        public List<string> SelectedVideoUrls { get; private set; }

        public int VideoGeneration { get; set; }

        public string VideoFps { get; set; }

        /// <summary>
        /// Services come from the Caliburn IoC container, so they must be registered before Awake
        /// runs. The order of the steps matters: the player needs its GameObject before it is
        /// created, and the control needs the player before SetVideoPlayer.
        /// </summary>
        void Awake()
        {
            playerFactory = Caliburn.Micro.IoC.Get<IVideoPlayerFactory>();
            appSettings = Caliburn.Micro.IoC.Get<AppSettingsManager>();
            featureFlagManager = Caliburn.Micro.IoC.Get<IFeatureFlagManager>();

            videoPlayerGo = new GameObject("VideoPlayer");
            // The player object and the video camera share layer 9. The camera's culling mask is
            // built from this layer, so the two layers must stay equal.
            videoPlayerGo.layer = 9;

            var settingsData = appSettings.Load();

            VideoPlayer = playerFactory.CreatePlayer(videoPlayerGo);

            if (VideoPlayer is AvrPlayerApp avr)
            {
                avr.UseHardwareAcceleration = settingsData.VideoHWAcceleration;
                avr.UseOcclusion = featureFlagManager.UseVideoOcclusion();
            }

            VideoPlayerControl = new VideoPlayerControl();
            VideoPlayerControl.RiderDistance = this;
            VideoPlayerControl.RiderSpeed = this;
            VideoPlayerControl.SetVideoPlayer(VideoPlayer);

            var videoCameraGo = new GameObject("VideoCamera");
            videoCameraGo.transform.parent = transform;
            videoCameraGo.layer = 9;

            UnityCamera = videoCameraGo.AddComponent<Camera>();
            // With depth -1 and only the depth buffer cleared, this camera draws before cameras of
            // higher depth, which then render over it.
            UnityCamera.depth = -1;
            UnityCamera.clearFlags = CameraClearFlags.Depth;
            UnityCamera.cullingMask = 1 << UnityCamera.gameObject.layer;
            UnityCamera.nearClipPlane = 0.05f;

            // Unity expects a single active AudioListener, so the main camera's listener is
            // disabled while this object lives; OnDestroy turns it back on.
            videoCameraGo.AddComponent<AudioListener>();
            AudioListener mainAudioListener = Camera.main?.GetComponent<AudioListener>();
            if (mainAudioListener != null)
            {
                mainAudioListener.enabled = false;
            }

            videoPlayerGo.transform.parent = videoCameraGo.transform;
            // This places the player one unit ahead of the camera, beyond the 0.05 near clip
            // plane.
            videoPlayerGo.transform.localPosition = Vector3.forward;
        }

        void OnDestroy()
        {
            AudioListener mainAudioListener = Camera.main?.GetComponent<AudioListener>();
            if (mainAudioListener != null)
            {
                mainAudioListener.enabled = true;
            }
        }

        /// <summary>
        /// A missing rider reads as zero. The two distances are also clamped at zero, so negative
        /// rider values never reach the sync lookups.
        /// </summary>
        public float Speed => (float)(Rider?.Speed ?? 0);
        
        public float LapDistance => (float)Math.Max(0, Rider?.LapDistance ?? 0);
        
        public float RouteDistance => (float)Math.Max(0, Rider?.RouteDistance ?? 0);

        public bool Prepared => VideoPlayer.Initialized;

        public VideoSource VideoSource { get; private set; }

        /// <summary>
        /// Update returns early until SetVideoPoints has supplied a sync source, because
        /// UpdateVideoPlaybackSpeed dereferences these four members without checking them.
        /// </summary>
        void Update()
        {
            if (VideoPlayerControl == null)
            {
                return;
            }

            if (VideoPlayerControl.VideoPlayer == null ||
                VideoPlayerControl.VideoSyncSource == null ||
                VideoPlayerControl.RiderDistance == null ||
                VideoPlayerControl.RiderSpeed == null)
            {
                return;
            }

            // Playback is retargeted here only while no AR route is set.
            if (VideoPlayerControl.Route == null)
            {
                VideoPlayerControl.UpdateVideoPlaybackSpeed();
            }

            var maxQualityLevel =
                GraphicQuality.GraphicsQualityController.SharedInstance.MaximumVideoQualityLevel;

            // The cap is reapplied every frame, so a change in graphics quality limits the AVR
            // player's highest track right away.
            if (VideoPlayer is AvrPlayerApp avr)
            {
                avr.MaxTrackIndex = maxQualityLevel;
            }
        }

        /// <summary>
        /// Select is lazy, so the conversion into single-precision VideoPoint values runs when
        /// VideoPointsSync enumerates the sequence.
        /// </summary>
        public void SetVideoPoints(IReadOnlyList<RouteVideoPointData> videoPoints)
        {
            var newArray = videoPoints.Select(x => new global::PeldaRia.Video.VideoPoint
            {
                Distance = (float)x.Distance,
                Time = (float)x.VideoTime,
            });

            VideoPlayerControl.VideoSyncSource = new VideoPointsSync(newArray, 29.97f);
        }

        public void SetVideoUrl(string videoUrl, VideoSource videoSource)
        {
            SetVideoUrl(new List<string> { videoUrl }, 0, videoSource);
        }

        /// <summary>
        /// AllowUpdate is turned back on before opening, so the control resumes driving playback.
        /// First throws InvalidOperationException on an empty list, and by then the selection
        /// properties have already been assigned.
        /// </summary>
        public void SetVideoUrl(List<string> videoUrls, int defaultIndex, VideoSource videoSource)
        {
            VideoPlayerControl.AllowUpdate = true;
            SelectedVideoUrls = videoUrls;
            SelectedVideoSource = videoSource;

            var firstUrl = videoUrls.First();

            if (VideoPlayer is AvrPlayerApp avr)
            {
                avr.OpenVideo(videoUrls, defaultIndex);
            }
            else
            {
                // Non-AVR players get only the first URL, so defaultIndex is ignored. For example,
                // with three URLs and defaultIndex 2, URL 0 opens.
                if (videoUrls.Count > 1)
                {
                    log.Warn("AVR not supported - using first track.");
                }

                VideoPlayer.OpenVideo(firstUrl);
            }

            VideoSource = videoSource;
        }

        /// <summary>
        /// The variant is derived from the generation and set on whichever of the two supported
        /// player types is present. Any other player only logs a warning.
        /// </summary>
        public void SetShaderVariantForGeneration(int generation)
        {
            var disabledFeatures = SXPlayerShaderVariantUtils.ForGeneration(generation);
            switch (VideoPlayer)
            {
                case AvrPlayerApp avr:
                    avr.ShaderVariant = disabledFeatures;
                    break;
                case SXPlayer sx:
                    sx.ShaderVariant = disabledFeatures;
                    break;
                default:
                    log.Warn("Video player {Player} does not support shader variants", Name);
                    break;
            }
        }

        /// <summary>
        /// AVR players take the whole per-track list. SXPlayer takes only the first entry, which is
        /// null for a null or empty list.
        /// </summary>
        public void SetPolarMaxMagnitudes(List<double?> magnitudes)
        {
            switch (VideoPlayer)
            {
                case AvrPlayerApp avr:
                    avr.PolarMaxMagnitudes = magnitudes;
                    break;
                case SXPlayer sx:
                    sx.PolarMaxMagnitude = magnitudes?.FirstOrDefault();
                    break;
                default:
                    log.Warn("Video player {Player} does not support optical flow max coded magnitudes",
                        Name);
                    break;
            }
        }

        public void SetMultiLap(int lapCount, double lapLength)
        {
            VideoPlayerControl.SetMultiLap(lapCount, lapLength);
        }
    }
}
