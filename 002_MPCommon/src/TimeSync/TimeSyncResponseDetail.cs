using System;
using MPCommon.TimeSync.Sntp.Model;

namespace MPCommon.TimeSync
{
    /// <summary>
    /// The outcome of one request to an NTP server.
    /// </summary>
    public class TimeSyncResponseDetail
    {
        public LeapIndicator LeapIndicator { get; set; }
        public Mode Mode { get; set; }
        public Stratum Stratum { get; set; }

        /// <summary>
        /// Server clock minus local clock.
        /// </summary>
        public TimeSpan Offset { get; set; }

        /// <summary>
        /// Time on the wire, both ways, without the server's processing time.
        /// </summary>
        public TimeSpan RoundTripDelay { get; set; }
    }
}
