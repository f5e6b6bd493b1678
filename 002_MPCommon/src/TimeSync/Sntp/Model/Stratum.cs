// 1   s |
// 2   t | Stratum          Stratum
// 3   r |

namespace MPCommon.TimeSync.Sntp.Model
{
    /// <summary>
    /// NTP stratum values. 1 is a primary source and 2 through 15 are secondary levels.
    /// </summary>
    public enum Stratum : int
    {
        /// <summary>
        /// 0 unspecified or unavailable<br/>
        /// </summary>
        Unspecified = 0,

        /// <summary>
        /// 1 primary server (e.g., equipped with a GPS receiver)<br/>
        /// </summary>
        Primary = 1,

        /// <summary>
        /// 2 secondary server (via NTP)<br/>
        /// </summary>
        Secondary = 2,

        /// <summary>
        /// 3 secondary server (via NTP)<br/>
        /// </summary>
        Secondary3 = 3,

        /// <summary>
        /// 4 secondary server (via NTP)<br/>
        /// </summary>
        Secondary4 = 4,

        /// <summary>
        /// 5 secondary server (via NTP)<br/>
        /// </summary>
        Secondary5 = 5,

        /// <summary>
        /// 6 secondary server (via NTP)<br/>
        /// </summary>
        Secondary6 = 6,

        /// <summary>
        ///  7 secondary server (via NTP)
        ///  </summary>
        Secondary7 = 7,

        /// <summary>
        /// 8 secondary server (via NTP)<br/>
        /// </summary>
        Secondary8 = 8,

        /// <summary>
        /// 9 secondary server (via NTP)<br/>
        /// </summary>
        Secondary9 = 9,

        /// <summary>
        /// 10 secondary server (via NTP)<br/>
        /// </summary>
        Secondary10 = 10,

        /// <summary>
        /// 11 secondary server (via NTP)<br/>
        /// </summary>
        Secondary11 = 11,

        /// <summary>
        /// 12 secondary server (via NTP)<br/>
        /// </summary>
        Secondary12 = 12,

        /// <summary>
        /// 13 secondary server (via NTP)<br/>
        /// </summary>
        Secondary13 = 13,

        /// <summary>
        /// 14 secondary server (via NTP)<br/>
        /// </summary>
        Secondary14 = 14,

        /// <summary>
        /// 15 secondary server (via NTP)<br/>
        /// </summary>
        Secondary15 = 15
    }
}
