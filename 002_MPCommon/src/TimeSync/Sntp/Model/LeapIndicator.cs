// 0   l |
// 1     | LI               Leap Indicator (leap)
// 2   e |


namespace MPCommon.TimeSync.Sntp.Model
{
    /// <summary>
    /// The two-bit leap indicator of an NTP header.
    /// </summary>
    public enum LeapIndicator : int
    {
        /// <summary>
        /// 0 no warning<br/>
        /// unknown (clock not synchronized)<br/>
        /// </summary>
        NoWarning = 0,

        /// <summary>
        /// 1 last minute of the day has 61 seconds<br/>
        /// </summary>
        LastMinute61Seconds = 1,

        /// <summary>
        /// 2 last minute of the day has 59 seconds<br/>
        /// </summary>
        LastMinute59Seconds = 2,

        /// <summary>
        /// 3 alarm condition (clock not synchronized)<br/>
        /// </summary>
        Alarm = 3
    }
}
