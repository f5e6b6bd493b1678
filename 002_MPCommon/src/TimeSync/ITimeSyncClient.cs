using System.Threading.Tasks;

namespace MPCommon.TimeSync
{
    /// <summary>
    /// Request to SNTP compatible NTP server and gets <see cref="TimeSyncResponseDetail"/>
    /// </summary>
    public interface ITimeSyncClient
    {
        Task<TimeSyncResponseDetail> GetNetworkTimeAsync(string ntpServer);
    }
}
