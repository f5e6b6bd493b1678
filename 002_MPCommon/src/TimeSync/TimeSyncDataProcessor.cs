using System;
using System.Collections.Generic;
using System.Linq;

namespace MPCommon.TimeSync
{
    /// <summary>
    /// Takes the offset of the answer with the shortest round trip, the one least skewed by the
    /// network.
    /// </summary>
    public class TimeSyncDataProcessor : ITimeSyncDataProcessor
    {
        public double Process(List<TimeSyncResponseDetail> packets)
        {
            if (packets == null || packets.Count == 0)
                throw new InvalidOperationException("No time sync answer to process.");

            return packets.OrderBy(p => p.RoundTripDelay).First().Offset.TotalSeconds;
        }
    }
}
