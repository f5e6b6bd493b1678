/*
 * Immutable pair of the previous and new TCP connection status, set once in the constructor and
 * exposed read-only.
 */
namespace Sydenor.Backend.Network.Tcp.Model
{
    public class TcpClientStatusChange
    {


        public TcpClientStatusChange(TcpClientConnectionStatusType oldStatus, TcpClientConnectionStatusType status)
        {
            OldStatus = oldStatus;
            Status = status;
        }

        public TcpClientConnectionStatusType OldStatus { get; }
        public TcpClientConnectionStatusType Status { get; }
    }
}
