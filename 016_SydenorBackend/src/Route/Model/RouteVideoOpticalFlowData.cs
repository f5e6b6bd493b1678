/*
 * Describes one optical flow file: its URL, quality, size in bytes and frame rate as text.
 */
namespace Sydenor.Backend.Route.Model
{
    public class RouteVideoOpticalFlowData
    {
        public string Url { get; set; }

        public int Quality { get; set; }

        public long SizeBytes { get; set; }

        public string Fps { get; set; }
    }
}
