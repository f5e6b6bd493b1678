namespace Sydenor.Backend.Device.Ble.Zwift
{
    /// <summary>
    /// ShakIO protocol versions.
    /// </summary>
    public enum ZwiftProtocolVersion
    {
        /// <summary>
        /// Values are ordered by minor version; UsesGenericSet and Negotiate compare the integers,
        /// so new members must keep that order.
        /// </summary>
        V2_0 = 0x00,
        V2_1 = 0x01,
        V2_2 = 0x02,
        V2_3 = 0x03
    }

    public static class ZwiftProtocolVersionExtensions
    {
        /// <summary>
        /// Maps a major/minor version to a ZwiftProtocolVersion enum.
        /// Versions 2.3 and above map to V2.3; defaults to V2.0 for other inputs.
        /// </summary>
        public static ZwiftProtocolVersion FromVersion(this System.Version version)
        {
            if (version == null) return ZwiftProtocolVersion.V2_0;
            // Any major above 2 is treated as the newest known version, 2.3, rather than rejected.
            if (version.Major >= 3) return ZwiftProtocolVersion.V2_3;
            switch (version.Major)
            {
                case 2:
                    if (version.Minor >= 3) return ZwiftProtocolVersion.V2_3;
                    switch (version.Minor)
                    {
                        case 0: return ZwiftProtocolVersion.V2_0;
                        case 1: return ZwiftProtocolVersion.V2_1;
                        case 2: return ZwiftProtocolVersion.V2_2;
                        // Unreachable, since minors of 3 and up returned above and Version minors
                        // are never negative.
                        default: return ZwiftProtocolVersion.V2_0;
                    }
                // Major versions below 2 fall back to V2.0, the format with the fewest features.
                default: return ZwiftProtocolVersion.V2_0;
            }
        }

        /// <summary>True if the version uses the generic protobuf SET format (V2.1+).</summary>
        public static bool UsesGenericSet(this ZwiftProtocolVersion version)
            => (int)version >= (int)ZwiftProtocolVersion.V2_1;

        /// <summary>
        /// Effective version chosen between two endpoints (the lower of the two is used).
        /// </summary>
        public static ZwiftProtocolVersion Negotiate(
            this ZwiftProtocolVersion server,
            ZwiftProtocolVersion clientMax)
            => (int)server < (int)clientMax ? server : clientMax;
    }
}
