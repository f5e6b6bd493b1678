/*
 * Carries per-route video metadata and turns its Quality number into a display label.
 */
namespace Sydenor.Backend.Route.Video
{
    public class RouteVideoInfo
    {
        public int RouteId { get; set; }
        public string Name { get; set; }
        public long Size { get; set; }
        public int Quality { get; set; }
        public int Generation { get; set; }
        public string Fps { get; set; }
        public double? OpticalFlowMaxCodedMagnitude { get; set; }

        public string Url { get; set; }
        public string Path { get; set; }
        public bool Checked { get; set; }
    }

    public static class RouteVideoInfoExtensions
    {
        public static string GetVideoQualityString(this RouteVideoInfo video)
        {
            // Arms are tried from the highest threshold down and the first match wins: 1200 gives
            // "FULL HD", and anything below 480 gives null.
            var quality = video.Quality switch {
                >= 2160 => "4K",
                >= 1440 => "2K",
                >= 1080 => "FULL HD",
                >= 720 => "HD",
                >= 480 => "SD",
                _ => null
            };
            return quality;
        }
    }
}
