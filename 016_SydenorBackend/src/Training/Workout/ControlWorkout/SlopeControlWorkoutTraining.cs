/*
 * Sets up a free-ride training recorded as a slope-controlled workout. After base construction,
 * its constructor switches resistance control to SimMode with a null second argument. For
 * multiplayer it reports the Workout ride mode, a reality level of 1.0, the device set's trainer
 * type, and a career level index that is null when there is no career session.
 */
using NLog;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Multiplayer;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Training.FreeRide;
using Sydenor.Backend.Workout.Model;
using System;
using MPCommon.Messages;

namespace Sydenor.Backend.Training.Workout.ControlWorkout
{
    public sealed class SlopeControlWorkoutTraining : FreeRideTraining, IMultiplayerTraining<FreeRideRider>
    {
        public SlopeControlWorkoutTraining(FreeRideRider rider, RouteDetail routeData, Guid trainingSessionId) : base(rider, routeData, trainingSessionId, ActivityTrainingType.SlopeControlWorkout)
        {
            InitializeControlMode(ResistanceControlMode.SimMode, null);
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
