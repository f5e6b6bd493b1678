using MPCommon.Model;

namespace MPCommon.Monitoring
{
    /// <summary>
    /// Represents SDK callbacks to main app for collecting statistics, like data sending, packet frequency and sizes...
    /// </summary>
    public interface IMpMonitor
    {
        void OnLatency(int latency);
        void OnDisconnect(DisconnectedReasonType reason);
        void OnConnect();
    }
}
