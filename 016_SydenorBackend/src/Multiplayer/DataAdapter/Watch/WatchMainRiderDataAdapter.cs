/*
 * Main-rider adapter for watching: there is no local rider, so runtime data, info and distance are
 * null, and distance and finish updates are ignored. Only identity works, by comparing uids
 * against the viewer's Firebase uid. IsInitsDone stays false and MainRiderInit is never raised.
 */
using System;
using MPCommon.Messages;
using PeldaRia.Utils.Clocks;

namespace Sydenor.Backend.Multiplayer.DataAdapter.Watch
{
    public class WatchMainRiderDataAdapter : IMainRiderDataAdapter
    {
        public event Action<IMultiplayerRider> MainRiderInit;

        private readonly string clientFirebaseUid;
        
        public WatchMainRiderDataAdapter(string clientFirebaseUid)
        {
            this.clientFirebaseUid = clientFirebaseUid;
        }

        public void Dispose()
        {
        }

        public RiderRuntimeData GetMainRiderRuntimeData()
        {
            return null;
        }

        public RiderInfo GetMainRiderInfo()
        {
            return null;
        }

        public string MainRiderFirebaseUid => clientFirebaseUid;
        public bool IsMainRider(string firebaseUid)
        {
            // The comparison ignores case. When both values are null, string.Equals treats them as
            // equal.
            return string.Equals(clientFirebaseUid, firebaseUid, StringComparison.InvariantCultureIgnoreCase);
        }

        public void UpdateDistance(RiderRuntimeData data)
        {
        }

        public double? GetMainRiderDistance()
        {
            return null;
        }

        public bool IsFinishStatusConfirmed => false;

        public TimeSpan FinishPacketTimeStamp => TimeSpan.MinValue;
        
        public void SetEventFinished(SplitResult eventFinishResult)
        {
        }

        /// <summary>
        /// Initialisation is never reported as done.
        /// </summary>
        public bool IsInitsDone => false;

        public bool IsMainRiderBanned => false;

        public void UpdateBannedReason(MpBanReason riderBanReason)
        {
        }
    }
}
