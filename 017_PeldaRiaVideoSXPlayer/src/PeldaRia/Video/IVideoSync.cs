namespace PeldaRia.Video
{
    /// <summary>
    /// Maps distances along the route to video frames and back. The plain forms clamp to the
    /// video's range; the Unclamped forms extrapolate past either end.
    /// </summary>
    public interface IVideoSync
    {
        /// <summary>
        /// The index of the last frame of the video.
        /// </summary>
        int LastVideoFrame { get; }

        /// <summary>
        /// The distance at the last frame of the video.
        /// </summary>
        float LastDistance { get; }

        float GetVideoFrameAtDistance(float distance);

        float GetVideoFrameAtDistanceUnclamped(float distance);

        float GetDistanceForVideoFrame(float frame);

        float GetDistanceForVideoFrameUnclamped(float frame);

        /// <summary>
        /// How fast the video runs at that distance, in metres of route per second of video.
        /// </summary>
        float GetVideoSpeedAtDistance(float distance);
    }
}
