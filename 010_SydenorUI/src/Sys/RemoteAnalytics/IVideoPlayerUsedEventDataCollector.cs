/*
 * Fluent builder for a video player usage event: route id, quality, and whether the video was
 * downloaded, followed by SendAsync.
 */
using System.Threading.Tasks;

namespace Sydenor.UI.Sys.RemoteAnalytics
{
    public interface IVideoPlayerUsedEventDataCollector
    {
        IVideoPlayerUsedEventDataCollector WithRoutId(int routeId);
        IVideoPlayerUsedEventDataCollector WithVideoQuality(int quality);
        IVideoPlayerUsedEventDataCollector WithDownloadedVideo(bool wasDownloaded);
        Task SendAsync();
    }
}
