namespace Sydenor.Backend.Route.Messages
{
    /// <summary>
    /// Note that RouteId can mean also challenge,group or howToPlayNewVideo
    /// </summary>
    public class RouteVideoDownloadedMessage
    {
        /// <summary>
        /// Note that RouteId can mean also challenge or group
        /// </summary>
        public int RouteId { get; set; }

        /// <summary>
        /// Removed is true when the video was deleted rather than downloaded.
        /// </summary>
        public bool Removed { get; }

        /// <summary>
        /// The route id may also refer to a challenge or a group.
        /// </summary>
        public RouteVideoDownloadedMessage(int routeId, bool removed)
        {
            RouteId = routeId;
            Removed = removed;
        }
    }
}
