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

        // What the client drops of what comes in (IncomingLimitation drops all three): other
        // riders' info (set while the rider hides the others), their runtime data, kudos; and no
        // client at all, only the broadcast.
        RidersInfo = 0b0100,
        RuntimeData = 0b1000,
        Kudos = 0b1_0000,
        BroadCast = 0b10_0000,
    }
}
