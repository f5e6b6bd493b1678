/*
 * Creates the video player component for RouteVideo. The constructor requires a feature flag
 * manager, ResolvePlayerPreference picks the player type, and CreatePlayer adds the matching
 * component to the given GameObject.
 */
namespace Sydenor.UI.Sys.Video
{
    using JetBrains.Annotations;
    using Sydenor.Backend.FeatureFlags;
    using UnityEngine;
    using NLog;

    using System;
    using global::PeldaRia.Video;
    using global::PeldaRia.Video.SXPlayer;

    [UsedImplicitly]
    public class VideoPlayerFactory : IVideoPlayerFactory
    {
        static readonly NLog.ILogger Log = global::PeldaRia.Logging.SydenorLogger.GetLogger();

        readonly IFeatureFlagManager featureFlagManager;

        public VideoPlayerFactory(IFeatureFlagManager featureFlagManager)
        {
            this.featureFlagManager = featureFlagManager ?? throw new ArgumentNullException(nameof(featureFlagManager));
        }

        /// <summary>
        /// Resolves what video player should be used based on multiple criteria.
        /// This may include OS, resource requirements, resource availability, etc.
        /// </summary>
        public VideoPlayerType ResolvePlayerPreference()
        {
            // we only support SX for now
            return VideoPlayerType.SXPlayer;
        }

        /// <summary>
        /// A null object throws ArgumentNullException. The SXPlayer preference is served by adding
        /// an AvrPlayerApp, and any other preference throws ArgumentOutOfRangeException.
        /// </summary>
        public IVideoPlayer CreatePlayer(GameObject gameObject)
        {
            if (gameObject == null)
            {
                throw new ArgumentNullException(nameof(gameObject));
            }

            switch (ResolvePlayerPreference())
            {
                case VideoPlayerType.SXPlayer:
                    return CreateAvrPlayer(gameObject);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private IVideoPlayer CreateAvrPlayer(GameObject gameObject)
        {
            Log.Info("Using {VideoPlayer}", typeof(AvrPlayerApp));
            var player = gameObject.AddComponent<AvrPlayerApp>();
            // ForceSeekAfterVideoOpen is set before the player is returned, so it is already in
            // place when any caller opens a video.
            player.ForceSeekAfterVideoOpen = true;
            
            return player;
        }
    }
}
