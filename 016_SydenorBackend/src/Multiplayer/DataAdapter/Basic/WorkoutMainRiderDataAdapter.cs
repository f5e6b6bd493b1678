/*
 * Main-rider adapter for workout sessions. It builds runtime data and rider info from the training
 * and raises MainRiderInit once on the first UpdateDistance call, like the ride variant. Finish
 * and ban tracking are inert here: the finish stays unconfirmed, the packet time stays at
 * TimeSpan.MinValue, the main rider is never banned, and SetEventFinished and UpdateBannedReason
 * ignore their input.
 */
namespace Sydenor.Backend.Multiplayer.DataAdapter.Basic
{
    using System;
    using MPCommon.Messages;

    
    public class WorkoutMainRiderDataAdapter : IMainRiderDataAdapter
    {
        public event Action<IMultiplayerRider> MainRiderInit;
        
        private readonly IMultiplayerTraining<IMultiplayerRider> training;

        public WorkoutMainRiderDataAdapter(IMultiplayerTraining<IMultiplayerRider> training)
        {
            this.training = training;
            FinishPacketTimeStamp = TimeSpan.MinValue;
            IsInitsDone = false;
        }

        public RiderRuntimeData GetMainRiderRuntimeData()
        {
            return training.CreateNormalRuntimeData();
        }

        public RiderInfo GetMainRiderInfo()
        {
            return training.ToRiderInfo();
        }

        public string MainRiderFirebaseUid => training.MainRider.FirebaseUid;

        public bool IsMainRider(string firebaseUid)
        {
            return firebaseUid == MainRiderFirebaseUid;
        }

        /// <summary>
        /// The packet contents are not used; the call only triggers the one-time init event.
        /// </summary>
        public void UpdateDistance(RiderRuntimeData data)
        {
            if (IsInitsDone == false)
            {
                IsInitsDone = true;
                MainRiderInit?.Invoke(training.MainRider);
            }
        }

        public double? GetMainRiderDistance()
        {
            // Null when there is no training or no main rider.
            return training?.MainRider?.RouteDistance;
        }

        public bool IsFinishStatusConfirmed => false;

        /// <summary>
        /// Assigned only in the constructor, so it always reads TimeSpan.MinValue.
        /// </summary>
        public TimeSpan FinishPacketTimeStamp { get; }

        public void SetEventFinished(SplitResult eventFinishResult)
        {
        }

        public bool IsInitsDone { get; private set; }
        public bool IsMainRiderBanned => false;
        public void UpdateBannedReason(MpBanReason riderBanReason)
        {
        }

        public void Dispose()
        {
        }
    }
}
