using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Route.Model
{
    /// <summary>
    /// Videos and optical flows that belong together. Per principle, they must have the same quality.
    /// When the initial rendering is done, the API returns both geometry and first-generation video and optical flow, which can be used to quick start a session.
    /// When the 4K encoding is done, the API returns 2 sets of geometry, video and optical flow. The latter set is the more accurate set.
    /// For 4 seasons, when all 4K videos are available, the first-generation videos and optical flows are removed.
    /// </summary>
    public class RouteVideoGeneration
    {
        /// <summary>
        /// Generations are ordered so that later ones hold the more accurate set.
        /// </summary>
        public int Generation { get; set; }
        /// <summary>
        /// Videos and optical flows in one generation are expected to share the same quality.
        /// </summary>
        public List<RouteVideoData> Videos { get; set; }
        public List<RouteVideoOpticalFlowData> OpticalFlows { get; set; }
    }
}
