using System.Text.Json.Serialization;

namespace Sydenor.Backend.Route.Model
{
    public class RouteVideoData
    {
        /// <summary>
        /// Listed in ascending order; the array is readonly, but its elements can still be
        /// replaced.
        /// </summary>
        public static readonly int[] StreamingQualities = {540, 720, 1080, 1440};
        public const int Quality540p = 540;
        public const int Quality720p = 720;
        public const int Quality1080p = 1080;
        public const int Quality1440p = 1440;

        public string Url { get; set; }

        /// <summary>
        /// Commonly used video qualities are: 540, 720, 1080, 1440.
        /// </summary>
        public int Quality { get; set; }

        public long SizeBytes { get; set; }

        /// <summary>
        /// Fps is kept as text and is not parsed here.
        /// </summary>
        public string Fps { get; set; }

        /// <summary>
        /// IsPreview marks a preview video, not a full-length one.
        /// </summary>
        public bool IsPreview { get; set; }

        /// <summary>
        /// OpticalFlow.OpticalFlowCodingData allows for storing a 2D optical flow field
        /// with signed components as a pair of independent 8-bit unsigned integral fields with a linear
        /// coding scheme (type 0 in OpticalFlowMap_encode()). The optical flow video can associate
        /// user-provided maximal coded magnitude, M. The actual coding is done on rescaled vectors:
        /// Rescaled(V) = Min(V / (Size / max(Width, Height)) * Scale, M) => 255 * [0; 1]. Here V denotes a 2D
        /// optical flow vector with its x and y magnitudes measured in (fractional) number of pixels, Size –
        /// reference video frame width or height (as provided by the user), Scale – optical flow video
        /// sizing param. Unpacking is done through simple inverse transformation.
        /// </summary>
        public double? OpticalFlowMaxCodedMagnitude { get; set; }
    }
}
