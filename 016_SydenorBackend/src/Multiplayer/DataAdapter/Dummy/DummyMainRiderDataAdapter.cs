/*
 * Main-rider adapter with no rider behind it: every query returns null, false or
 * TimeSpan.MinValue, distance and ban updates are ignored, and MainRiderInit is never raised.
 */
using System;
using MPCommon.Messages;
using PeldaRia.Utils.Clocks;

namespace Sydenor.Backend.Multiplayer.DataAdapter.Dummy
{
    public class DummyMainRiderDataAdapter : IMainRiderDataAdapter
    {
        public RiderInfo GetMainRiderInfo()
        {
            return null;
        }

        public event Action<IMultiplayerRider> MainRiderInit;
        public RiderRuntimeData GetMainRiderRuntimeData()
        {
            return null;
        }

        public bool IsMainRider(string firebaseUid)
        {
            return false;
        }

        public string MainRiderFirebaseUid => null;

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
        /// Reports initialisation as complete, so callers waiting on it are not held up; the watch
        /// adapter reports false instead.
        /// </summary>
        public bool IsInitsDone => true;

        public bool IsMainRiderBanned => false;

        public void UpdateBannedReason(MpBanReason riderBanReason)
        {
        }
        
        public void Dispose()
        {
        }
    }
}
