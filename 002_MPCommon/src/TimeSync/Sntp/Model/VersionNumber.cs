// 1   v |
// 2   n | VN               Version Number (vers number)
// 3   |
using System;
namespace MPCommon.TimeSync.Sntp.Model
{
    /// <summary>
    /// The NTP version number field.
    /// </summary>
    public enum VersionNumber : int
    {
        /// <summary>
        /// 3 NTP Version 3 (IPv4 only)
        /// </summary>
        Version3 = 3,

        /// <summary>
        /// 4 NTP Version 4
        /// </summary>
        Version4 = 4
    }
}
