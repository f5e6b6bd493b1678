/*
 * Builds logging metadata for a video player. For an AvrPlayer this is its type name, its hardware
 * acceleration flag and its frame height; any other type throws ArgumentOutOfRangeException.
 */
namespace Sydenor.UI.Sys.Video
{
    using System;
    using Backend.Logging.Metrics.Common;
    using global::PeldaRia.Video;
    using global::PeldaRia.Video.SXPlayer;

    public static class VideoPlayerExtensions
    {
        public static VideoPlayerLogMetadata GetLogMetadata(this IVideoPlayer videoPlayer)
        {
            switch (videoPlayer)
            {
                case AvrPlayer avr:
                    return new VideoPlayerLogMetadata(avr.GetType().Name, avr.IsHardwareAccelerated, avr.FrameSize.y);
                default:
                    throw new ArgumentOutOfRangeException(nameof(videoPlayer), videoPlayer.GetType().Name, "Unknown video player type");
            }
        }
    }
}
