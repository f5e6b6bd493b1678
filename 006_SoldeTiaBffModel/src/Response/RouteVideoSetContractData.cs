using System;

namespace SoldeTia.Bff.Model.Response
{
    /// <summary>
    /// One video of a route in a given quality.
    /// </summary>
    [Serializable]
    public class RouteVideoSetContractData
    {
        /// <summary>
        /// Each entry is one variant; clients choose among them by quality and size.
        /// </summary>
        public string Url { get; set; }

        public int Quality { get; set; }

        /// <summary>
        /// Size in bytes, as a long so files above 2 GB do not overflow.
        /// </summary>
        public long SizeBytes { get; set; }

        public bool IsOpticalFlow { get; set; }
    }
}
