using System.Threading;
using System.Threading.Tasks;

namespace MPCommon.TimeSync
{
    /// <summary>
    /// Get time offset by <see cref="SynchronizeAsync(CancellationToken)"/>
    /// </summary>
    public interface ITimeSynchronizer
    {
        /// <summary>
        /// Returns the time offset and may be cancelled through ct.
        /// </summary>
        Task<TimeSyncResponse> SynchronizeAsync(CancellationToken ct = default);
    }
}
