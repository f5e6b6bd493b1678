using System;
using System.Collections.Generic;

namespace MPCommon.TimeSync
{
    /// <summary>
    /// The offset to add to the local clock to get server time, with the answers it was taken from.
    /// </summary>
    public class TimeSyncResponse
    {
        public TimeSyncResponse(TimeSpan offset, IReadOnlyList<TimeSyncResponseDetail> packets)
        {
            Offset = offset;
            Packets = packets;
        }

        public TimeSpan Offset { get; }

        public IReadOnlyList<TimeSyncResponseDetail> Packets { get; }
    }
}
