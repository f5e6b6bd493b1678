namespace Sydenor.Backend.Route.Video.Selection
{
    /// <summary>
    /// User (or runtime) override for which route video FPS the player should request.
    /// The selector still picks from the generations the route actually has, so forcing
    /// 60 on a 30fps-only route degrades gracefully to 30 instead of resulting in no
    /// video.
    /// </summary>
    public enum VideoFpsPreference
    {
        /// <summary>
        /// Pick the best generation available for the route (60fps when present).
        /// </summary>
        Default,

        /// <summary>
        /// Prefer 30fps videos. Used by the background video decode (which
        /// manually advances frames) or to lower hardware load.
        /// </summary>
        Force30Fps,

        /// <summary>
        /// Prefer 60fps videos when present.
        /// </summary>
        Force60Fps
    }
}
