/*
 * Sets up a free-ride training recorded as a power-controlled workout, along with the details it
 * reports for multiplayer. It reports the Workout ride mode, a fixed reality level of 1.0, a
 * trainer type taken from the device set, and a career level index that is null when there is no
 * career session.
 */
using System;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Multiplayer;
using Sydenor.Backend.Training.FreeRide;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Workout.Model;
using MPCommon.Messages;

namespace Sydenor.Backend.Training.Workout.ControlWorkout
{
    public sealed class PowerControlWorkoutTraining : FreeRideTraining, IMultiplayerTraining<FreeRideRider>
    {
        public PowerControlWorkoutTraining(FreeRideRider rider, RouteDetail routeData, Guid trainingSessionId) :
            base(rider, routeData, trainingSessionId, ActivityTrainingType.PowerControlWorkout)
        {
        }

        public int? CurrentCareerLevelIndex => CareerSession?.CurrentLevelIndex;

        public double RealityLevel => 1.0;

        public TrainerType GetTrainerType()
        {
            return DeviceSet.ToTrainerType();
        }

        public MpRideMode GetRideMode()
        {
            return MpRideMode.Workout;
        }
    }
}
