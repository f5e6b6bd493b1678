using System;

namespace MPCommon.Messages
{
    /// <summary>
    /// A bit set, so both limitations can be combined.
    /// </summary>
    [Flags]
    public enum ConnectionLimitationStatus
    {
        NoLimitation = 0b0000,
        OutgoingLimitation = 0b0001,
        IncomingLimitation = 0b0010,
    }
}
