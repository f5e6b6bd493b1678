/*
 * Builds and sends one "videoplayer_used" analytics event through a collector obtained from the
 * event manager at construction. Each With method writes a parameter to that remote collector and
 * copies the same value into a local struct, and returns this so that calls can be chained.
 * SendAsync sends only when a route id has been set, and then logs the local copy.
 */
namespace Sydenor.UI.Sys.RemoteAnalytics.Basic
{
    using System;
    using System.Threading.Tasks;
    using global::PeldaRia.Logging;
    using NLog;
    using global::PeldaRia.Analytics;

    public class BasicVideoPlayerUsedEventDataCollector : IVideoPlayerUsedEventDataCollector
    {
        /// <summary>
        /// Local mirror of the sent parameters, used only for the log line after a send; fields
        /// that were never set are logged as 0 or false.
        /// </summary>
        struct VideoPlayerUsedEventData
        {
            public int RouteId { get; set; }
            public int Quality { get; set; }
            public bool WasDownloaded { get; set; }
        }

        private static readonly ILogger Log = SydenorLogger.GetLogger();

        readonly IAnalyticEventDataCollector analyticEventDataCollector;
        /// <summary>
        /// Mutable struct field, so the property assignments in the With methods change this field
        /// in place.
        /// </summary>
        VideoPlayerUsedEventData videoPlayerUsedEventData;
        /// <summary>
        /// Throws ArgumentNullException both when the manager is null and when it returns no
        /// collector, so a created instance always has a usable collector.
        /// </summary>
        public BasicVideoPlayerUsedEventDataCollector(IAnalyticEventManager analyticEventManager)
        {
            IAnalyticEventDataCollector collector = analyticEventManager?.CreateEventDataCollector("videoplayer_used");
            analyticEventDataCollector = collector ?? throw new ArgumentNullException(nameof(analyticEventManager));
            // Every event from this instance carries version "2-0-0", set once before any
            // parameters are added.
            analyticEventDataCollector.WithVersion("2-0-0");
            videoPlayerUsedEventData = new VideoPlayerUsedEventData();
        }

        /// <summary>
        /// Route id is the one parameter that SendAsync requires; without this call nothing is
        /// sent.
        /// </summary>
        public IVideoPlayerUsedEventDataCollector WithRoutId(int routeId)
        {
            analyticEventDataCollector.WithParameterValue("videoplayer_used_route_id", routeId);
            videoPlayerUsedEventData.RouteId = routeId;
            return this;
        }

        public IVideoPlayerUsedEventDataCollector WithVideoQuality(int quality)
        {
            analyticEventDataCollector.WithParameterValue("videoplayer_used_quality", quality);
            videoPlayerUsedEventData.Quality = quality;
            return this;
        }

        public IVideoPlayerUsedEventDataCollector WithDownloadedVideo(bool wasDownloaded)
        {
            analyticEventDataCollector.WithParameterValue("videoplayer_used_downloaded", wasDownloaded);
            videoPlayerUsedEventData.WasDownloaded = wasDownloaded;
            return this;
        }

        /// <summary>
        /// Returns without sending or logging when no parameters exist or the route id is absent,
        /// for example when only the quality was set. Calling it twice sends twice.
        /// </summary>
        public async Task SendAsync()
        {
            if(analyticEventDataCollector.HasParams && analyticEventDataCollector.ContainsAndHasValue("videoplayer_used_route_id"))
            {
                await analyticEventDataCollector.SendAsync();
				// Logged only after a send completes, so a failing send leaves no log entry.
				Log.Info("Performance | Video Player : {@VideoPlayerUsedEventData}", videoPlayerUsedEventData);
			}
        }
    }
}
