using UnityEngine;

namespace PeldaRia.Video
{
    /// <summary>
    /// A route video player as the training and AR code drive it: frames are counted from the start
    /// of the video, and the player seeks or plays towards TargetFrame on its own.
    /// </summary>
    public interface IVideoPlayer
    {
        bool Initialized { get; }

        /// <summary>
        /// The frame now shown.
        /// </summary>
        float CurrentFrame { get; }

        /// <summary>
        /// The frame the player should reach; set each frame from the rider's distance.
        /// </summary>
        float TargetFrame { get; set; }

        /// <summary>
        /// 0 while the video stands still.
        /// </summary>
        float PlaybackSpeed { get; }

        /// <summary>
        /// The renderer that shows the video, or null before one is made.
        /// </summary>
        Renderer VideoRenderer { get; }

        void OpenVideo(string url);

        void Seek(float frame);

        void SetVideoRendererEnabled(bool enabled);
    }
}
