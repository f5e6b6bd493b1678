/*
 * Applies incoming runtime data to remote riders and raises connected and disconnected events from
 * it. Data that arrives before the matching rider exists is parked by its id. OnRiderAdded replays
 * the parked data once the rider info adapter creates that rider. Each update is also reported to
 * the metrics sink.
 */
namespace Sydenor.Backend.Multiplayer.DataAdapter.Basic
{
    using System;
    using System.Collections.Generic;
    using Metrics;
    using MPCommon.Messages;
    using Training.Riders;


    public class BasicRuntimeDataAdapter : IRuntimeDataAdapter
    {
        public event Action<NetRider> RiderConnected;
        public event Action<NetRider> RiderDisconnected;
        
        /// <summary>
        /// Holds only the latest unmatched packet per id, since later packets overwrite earlier
        /// ones.
        /// </summary>
        private readonly Dictionary<int, RiderRuntimeData> notMatchRuntimeData = new Dictionary<int, RiderRuntimeData>();
        private readonly IRuntimeDataMetrics metrics;

        public BasicRuntimeDataAdapter(IRuntimeDataMetrics metrics)
        {
            this.metrics = metrics;
        }

        public void OnRiderAdded(int peerId, NetRider rider)
        {
            // Replays the parked packet so a rider created late still gets its first state and its
            // connected event.
            if (notMatchRuntimeData.TryGetValue(peerId, out var data))
            {
                UpdateRidersRuntimeDataInternal(rider, data);
                notMatchRuntimeData.Remove(peerId);
            }
        }

        public bool UpdateRidersRuntimeData(NetRider rider, RiderRuntimeData data)
        {
            // Finished data for an unknown rider is discarded but still counts as handled (true).
            // Any other status is parked and returns false.
            if (rider == null)
            {
                if (data.Status != RiderStatus.Finished)
                {
                    notMatchRuntimeData[data.Id] = data;
                    return false;
                }
            }
            else
            {
                UpdateRidersRuntimeDataInternal(rider, data);
            }
            
            return true;
        }

        public bool HasData => notMatchRuntimeData.Count > 0;

        /// <summary>
        /// Overridable hook for how a packet is applied to the rider.
        /// </summary>
        protected virtual void NetRiderUpdateInternal(NetRider rider, RiderRuntimeData data)
        {
            rider.UpdateWithNetworkData(data);
        }
        
        private void UpdateRidersRuntimeDataInternal(NetRider rider, RiderRuntimeData data)
        {
            // Both flags are read before applying the update, so the events reflect what changed.
            // RiderConnected fires on the first runtime data, and RiderDisconnected fires only on
            // a transition into Finished, not on repeated Finished packets.
            var hasReceivedRuntimeData = rider.ReceivedRuntimeData;
            
            var prevRiderStatus = rider.Status;
            NetRiderUpdateInternal(rider, data);
            metrics.RiderUpdated(rider);
            
            if (hasReceivedRuntimeData == false)
            {
                OnRiderConnected(rider);
            }

            if (data.Status == RiderStatus.Finished && prevRiderStatus != RiderStatus.Finished)
            {
                OnRiderDisconnected(rider);
            }
        }
        
        private void OnRiderConnected(NetRider rider)
        {
            RiderConnected?.Invoke(rider);
        }

        private void OnRiderDisconnected(NetRider rider)
        {
            RiderDisconnected?.Invoke(rider);
        }

        public int NotMatchRuntimeDataCount => notMatchRuntimeData.Count;

        public void Dispose()
        {
            notMatchRuntimeData.Clear();
        }
    }
}
