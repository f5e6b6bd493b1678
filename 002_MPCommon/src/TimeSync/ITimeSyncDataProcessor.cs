using System.Collections.Generic;

namespace MPCommon.TimeSync
{
    /// <summary>
    /// Performs processing of the multiple requests of <see cref="TimeSyncResponseDetail"/> to final offset
    /// </summary>
    public interface ITimeSyncDataProcessor
    {
        /// <summary>
        /// Processes <see cref="TimeSyncResponseDetail"/> to offset in sec
        /// </summary>
        double Process(List<TimeSyncResponseDetail> packets);
    }
}
