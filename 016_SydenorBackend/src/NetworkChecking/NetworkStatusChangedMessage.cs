/*
 * Message carrying the new status. NetworkCheckingManager publishes it through the event
 * aggregator whenever the status type changes.
 */
using Sydenor.Backend.NetworkChecking.Model;

namespace Sydenor.Backend.NetworkChecking
{
    public class NetworkStatusChangedMessage
    {
        public NetworkStatusChangedMessage(NetworkCheckingStatus status)
        {
            Status = status;
        }

        public NetworkCheckingStatus Status { get; }
    }
}
