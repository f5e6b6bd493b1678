/*
 * Immutable snapshot of a network status together with the moment it was created or changed.
 */
using System;

namespace Sydenor.Backend.NetworkChecking.Model
{
    public readonly struct NetworkCheckingStatus
    {
        public NetworkCheckingStatus(DateTime changedAt, NetworkCheckingStatusType status)
        {
            ChangedAt = changedAt;
            Status = status;
        }

        /// <summary>
        /// Stamps the status with the local DateTime.Now.
        /// </summary>
        public NetworkCheckingStatus(NetworkCheckingStatusType status)
        {
            ChangedAt = DateTime.Now;
            Status = status;
        }
        
        public DateTime ChangedAt { get; }
        public NetworkCheckingStatusType Status { get; }

        /// <summary>
        /// Relies on the enum's numeric order: ReachableNotConnected and every value above it count
        /// as reachable.
        /// </summary>
        public bool IsNetworkReachable => Status >= NetworkCheckingStatusType.ReachableNotConnected;
        public bool IsNetworkConnected => Status == NetworkCheckingStatusType.Connected;

        public override string ToString() => $"{nameof(ChangedAt)}: {ChangedAt}, {nameof(Status)}: {Status}";
    }
}
