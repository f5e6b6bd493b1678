/*
 * Main-rider adapter for ride sessions that tracks finish and ban state for the local rider. It
 * builds outgoing runtime data and rider info from the training, and fires MainRiderInit once on
 * the first UpdateDistance call. Finish confirmation and the finish packet time use MinValue
 * sentinels until they are set.
 */
namespace Sydenor.Backend.Multiplayer.DataAdapter.Basic
{
    using System;
    using MPCommon.Messages;
    using global::PeldaRia.Utils.Clocks;

    
    public class RideMainRiderDataAdapter : IMainRiderDataAdapter
    {
        public event Action<IMultiplayerRider> MainRiderInit;

        private readonly IMultiplayerTraining<IMultiplayerRider> training;
        /// <summary>
        /// Stays at DateTime.MinValue until a Finished status is first seen;
        /// IsFinishStatusConfirmed tests against this sentinel.
        /// </summary>
        private DateTime finishConfirmTimeStamp;
        protected SplitResult eventFinishResult;
        private MpBanReason banReason;

        public RideMainRiderDataAdapter(IMultiplayerTraining<IMultiplayerRider> training)
        {
            this.training = training;
            finishConfirmTimeStamp = DateTime.MinValue;
            FinishPacketTimeStamp = TimeSpan.MinValue;
            IsInitsDone = false;
        }

        public virtual MPCommon.Messages.RiderRuntimeData GetMainRiderRuntimeData()
        {
            var data = training.CreateNormalRuntimeData();
            
            // Restamped on every call while the rider is at the finish, so it holds the time of
            // the latest packet sent from the finish.
            if (training.MainRider.IsAtFinish)
            {
                FinishPacketTimeStamp = Clock.Now;
            }

            return data;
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

        public virtual void UpdateDistance(RiderRuntimeData data)
        {
            // Records only the first Finished status, because the confirmed check stops any later
            // overwrite.
            if (IsFinishStatusConfirmed == false && data.Status == RiderStatus.Finished)
            {
                finishConfirmTimeStamp = DateTime.UtcNow;
            }

            // MainRiderInit is raised once, on the first call with any status.
            if (IsInitsDone == false)
            {
                IsInitsDone = true;
                MainRiderInit?.Invoke(training.MainRider);
            }
        }

        public double? GetMainRiderDistance()
        {
            // Null when there is no training or no main rider yet.
            return training?.MainRider?.RouteDistance;
        }

        public bool IsFinishStatusConfirmed => finishConfirmTimeStamp != DateTime.MinValue;

        public TimeSpan FinishPacketTimeStamp { get; protected set; }

        public void SetEventFinished(SplitResult eventFinishResult)
        {
            this.eventFinishResult = eventFinishResult;
        }

        public bool IsInitsDone { get; private set; }
        /// <summary>
        /// Only the Banned reason counts as banned.
        /// </summary>
        public bool IsMainRiderBanned => banReason == MpBanReason.Banned;
        public void UpdateBannedReason(MpBanReason riderBanReason)
        {
            banReason = riderBanReason;
        }

        public void Dispose()
        {
            // Releases only the stored finish result. Event subscribers and the other state are
            // left as they are.
            eventFinishResult = null;
        }
    }
}
