/*
 * Runs multiplayer for a workout on a route: it joins the route's room with a WorkoutRide data
 * manager built around the workout training. It relies on the watch controller for connecting and
 * polling. Local settings changes apply the hide-riders flag, and a career level change of the
 * main rider resends riders info while connected. Client start does not depend on whether the
 * workout is finished.
 */
using System;
using Caliburn.Micro;
using MPCommon.Loggers;
using MPCommon.Messages;
using Sydenor.Backend.Career.Session;
using Sydenor.Backend.Logging.Metrics;
using Sydenor.Backend.Multiplayer;
using Sydenor.Backend.Multiplayer.Model;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Workout.ControlWorkout;
using Sydenor.Backend.User.Settings;

namespace Sydenor.Backend.Network
{
    public class NetworkControllerWorkout : NetworkControllerWatch
        , IHandle<CareerLevelChangedMessage>, IHandle<UserSettingsLocalChangedMessage>
    {
        private readonly IRealRiderTraining<BaseRouteRider> training;

        public NetworkControllerWorkout(IRealRiderTraining<BaseRouteRider> workoutTraining, NetworkControllerSetting setting, IEventAggregator messenger, IMpLogger mpLogger, IMetricManager metricManager)
            : base(RoomId.RoomForRoute(setting.RouteId), setting, messenger, mpLogger, false,
                new MultiplayerClientDataManagerBuilder(MultiplayerClientType.WorkoutRide)
                    .WithTraining<IMultiplayerRider>(GetMultiplayerTraining(workoutTraining)), metricManager)
        {
            training = workoutTraining;
        }

        /// <summary>
        /// Maps the three supported workout training types to the multiplayer training view. Any
        /// other type throws ArgumentException while the constructor arguments are evaluated,
        /// before the base constructor runs.
        /// </summary>
        private static IMultiplayerTraining<IMultiplayerRider> GetMultiplayerTraining(IRealRiderTraining<BaseRouteRider> workoutTraining) => workoutTraining switch
        {
            WorkoutTraining training => training,
            PowerControlWorkoutTraining training => training,
            SlopeControlWorkoutTraining training => training,
            _ => throw new ArgumentException($"Unsupported workout training type: {workoutTraining.GetType().FullName}", nameof(workoutTraining))
        };

        private void HandleNewUserSettingsData(UserSettingsDataLocal userSettings)
        {
            // Applied for every workout, with no group-ride exception.
            MultiplayerClientDataManager.HideNetRiders(userSettings.HideNetRiders);
        }

        void IHandle<UserSettingsLocalChangedMessage>.Handle(UserSettingsLocalChangedMessage message)
        {
            HandleNewUserSettingsData(message.Data);
        }

        /// <summary>
        /// Messages for riders other than the main rider, and null messages, are ignored.
        /// </summary>
        void IHandle<CareerLevelChangedMessage>.Handle(CareerLevelChangedMessage message)
        {
            //handle local data change
            if (message == null || message.FirebaseUid != training.MainRider.FirebaseUid)
            {
                return;
            }

            //send info about new level only in ride mode
            if (Client != null && Client.State.IsConnected)
            {
                Client.SendRidersInfo(false);
            }
        }
    }
}
