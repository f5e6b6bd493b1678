/*
 * State of the local rider in a multiplayer session: identity, runtime data and distance, finish
 * and ban status, and whether initialisation is done.
 */
#nullable enable
using System;
using MPCommon.Messages;
using Sydenor.Backend.Multiplayer.Model;

namespace Sydenor.Backend.Multiplayer.DataAdapter
{
    public interface IMainRiderDataAdapter : IDataAdapter, IDisposable
    {
        /// <summary>
        /// Its payload type matches the parameter of IEventFinishDataAdapter.OnMainRiderInit, so
        /// that method can be subscribed directly.
        /// </summary>
        event Action<IMultiplayerRider> MainRiderInit;
        RiderRuntimeData GetMainRiderRuntimeData();

        RiderInfo GetMainRiderInfo();
        string MainRiderFirebaseUid { get; }
        bool IsMainRider(string firebaseUid);
        void UpdateDistance(RiderRuntimeData data);

        double? GetMainRiderDistance();

        bool IsFinishStatusConfirmed { get; }
        TimeSpan FinishPacketTimeStamp { get; }
        
        void SetEventFinished(SplitResult eventFinishResult);
        
        public bool IsInitsDone { get; }

        public bool IsMainRiderBanned { get; }

        public void UpdateBannedReason(MpBanReason riderBanReason);
    }
}
