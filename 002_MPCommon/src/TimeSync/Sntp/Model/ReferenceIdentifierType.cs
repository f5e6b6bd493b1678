using System;

namespace MPCommon.TimeSync.Sntp.Model
{
    /// <summary>
    /// Reference identifiers for stratum 1 sources. They are compared as big-endian 32-bit values.
    /// </summary>
    public enum ReferenceIdentifierType : uint
    {
        /// <summary>
        /// Uncalibrated local clock.<br/>
        /// </summary>
        Locl = 0x4C4F434C,

        /// <summary>
        /// Generic pulse-per-second source.<br/>
        /// </summary>
        Pps = 0x50505300,

        /// <summary>
        /// NIST dial-out modem service.<br/>
        /// </summary>
        Acts = 0x41435453,

        /// <summary>
        /// USNO modem service.<br/>
        /// </summary>
        Usno = 0x55534E4F,

        /// <summary>
        /// PTB (Germany) modem service.<br/>
        /// </summary>
        Ptb = 0x50544200,

        /// <summary>
        /// Allouis (France) Radio 164 kHz.<br/>
        /// </summary>
        Tdf = 0x54444600,

        /// <summary>
        /// Mainflingen (Germany) Radio 77.5 kHz.<br/>
        /// </summary>
        Dcf = 0x44434600,

        /// <summary>
        /// Ebersberg (Germany) Radio 77.5 kHz.<br/>
        /// </summary>
        Msf = 0x4D534600,

        /// <summary>
        /// Ft. Collins (US) Radio 2.5, 5, 10, 15, 20 MHz.<br/>
        /// </summary>
        Wwv = 0x57575600,

        /// <summary>
        /// Boulder (US) Radio 60 kHz.<br/>
        /// </summary>
        Wwvb = 0x57575642,

        /// <summary>
        /// Kaena Point (US) Radio 2.5, 5, 10, 15 MHz.<br/>
        /// </summary>
        Wwvh = 0x57575648,

        /// <summary>
        /// Ottawa (Canada) Radio 3330, 7335, 14670 kHz.<br/>
        /// </summary>
        Chu = 0x43485500,

        /// <summary>
        /// LORAN-C radionavigation system.<br/>
        /// </summary>
        Lorc = 0x4C4F5243,

        /// <summary>
        /// OMEGA radionavigation system.<br/>
        /// </summary>
        Omeg = 0x4F4D4547,

        /// <summary>
        /// Global Positioning Service.<br/>
        /// </summary>
        Gps = 0x47505300,

        /// <summary>
        /// Geostationary Orbit Environment Satellite.<br/>
        /// </summary>
        Goes = 0x47454F53
    }
}
