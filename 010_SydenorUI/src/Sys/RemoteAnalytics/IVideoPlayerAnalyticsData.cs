/*
 * Pairs an IVideoPlayer with a name for analytics reporting.
 */
using PeldaRia.Video;

namespace Sydenor.UI.Sys.RemoteAnalytics
{
    public interface IVideoPlayerAnalyticsData
    {
        IVideoPlayer VideoPlayer { get; }
        string Name { get; }
    }
}
