// 0   t |
// 1     | Mode             Mode
// 2   r |


namespace MPCommon.TimeSync.Sntp.Model
{
    /// <summary>
    /// The three-bit NTP association mode.
    /// </summary>
    public enum Mode : int
    {
        /// <summary>
        /// 0 reserved<br/>
        /// </summary>
        Reserved = 0,

        /// <summary>
        /// 1 symmetric active<br/>
        /// </summary>
        SymmetricActive = 1,

        /// <summary>
        /// 2 symmetric passive<br/>
        /// </summary>
        SymmetricPassive = 2,

        /// <summary>
        /// 3 client<br/>
        /// </summary>
        Client = 3,

        /// <summary>
        /// 4 server<br/>
        /// </summary>
        Server = 4,

        /// <summary>
        /// 5 broadcast<br/>
        /// </summary>
        Broadcast = 5,

        /// <summary>
        /// 6 reserved for NTP control message<br/>
        /// </summary>
        ReservedNtpControl = 6,

        /// <summary>
        /// 7 reserved for private use<br/>
        /// </summary>
        ReservedPrivate = 7
    }
}
