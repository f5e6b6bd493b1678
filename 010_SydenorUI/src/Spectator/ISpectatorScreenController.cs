/*
 * Controls the spectator view of a training. It exposes the screen variants, online-race state and
 * time, the AR controller and the rider list, and lets callers follow the leader or a chosen
 * rider.
 */
using System.Collections.Generic;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.Riders;
using Sydenor.UI.Training;
using Sydenor.UI.Training.AR;

namespace Sydenor.UI.Spectator
{
    public interface ISpectatorScreenController
    {
        RideScreenVariant MainWidgetScreenVariant { get; }
        RideScreenVariant NearbyRidersWidgetScreenVariant { get; }
        bool IsOnlineRace { get; }
        RideScreenVariant RideScreenVariant { get; }
        double OnlineRaceTime { get; }
        bool FollowLeader { get; set; }
        public TrainingARController ARController { get; }

        void Close();
        void FollowRider(int id);
        /// <summary>
        /// Unlike the int overload, this one reports its outcome as a TeleportResult.
        /// </summary>
        TeleportResult FollowRider(string firebaseUid);
        IList<IRouteRider> GetRidersList();
    }
}
