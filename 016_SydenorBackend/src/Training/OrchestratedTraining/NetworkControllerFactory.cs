/*
 * Builds the multiplayer network controller for a training screen, in one of three cases:
 * spectating a ride, riding a workout, or riding a route. Every builder first creates a shared
 * NetworkControllerSetting from the screen settings, trajectory and route max speed. The settings
 * predicates then pick the concrete controller, checking race first, then group ride, then a plain
 * ride. Ride builders check the training's runtime type and throw ArgumentException when it does
 * not match the chosen mode. hideNetRiders adds the incoming connection limitation for workouts
 * and plain route rides only.
 */
using System;
using Caliburn.Micro;
using Sydenor.Backend.Training.FreeRide;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Route;
using MPCommon.Loggers;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Utils.DateTimeHelper;
using PeldaRia.Logging;
using PeldaRia.Maths;
using PeldaRia.Utils;
using Sydenor.Backend.Logging.Metrics;
using Sydenor.Backend.Network;
using Sydenor.Backend.Training.Settings;
using Trajectory = PeldaRia.GeoMaths.Trajectory;
using Sydenor.Backend.PlatformSpecific;
using Sydenor.Backend.Multiplayer.Model;
using UnityEngine;
using Sydenor.Backend.Event;

namespace Sydenor.Backend.Training.OrchestratedTraining
{
    public class NetworkControllerFactory
    {
        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();

        private readonly IEventAggregator messenger;
        private readonly IMpLogger mpLogger;
        private readonly IMetricManager metricManager;
        private readonly IServerDateTimeProvider serverTimeSync;

        public NetworkControllerFactory(IEventAggregator messenger, IMpLogger mpLogger, IMetricManager metricManager, IServerDateTimeProvider serverTimeSync)
        {
            this.messenger = messenger;
            this.mpLogger = mpLogger;
            this.metricManager = metricManager;
            this.serverTimeSync = serverTimeSync;
        }

        public NetworkControllerWatch BuildSpectatorNetworkController(TrainingScreenSettings settings, Trajectory trajectory, IRouteMaxSpeed maxSpeedProvider, Sydenor.Backend.Route.Detail.EventFinish eventFinish, string clientFirebaseId)
        {
            NetworkControllerSetting networkControllerSetting = CreateNetworkControllerSettings(settings, trajectory, maxSpeedProvider);
            NetworkControllerWatch networkController;
            // Race watch is checked before group ride watch, so settings that satisfy both get a
            // race watcher.
            if (settings.IsRaceWatch())
            {
                networkController = NetworkControllerWatch.CreateNetworkWatchControllerForRace(serverTimeSync, settings.EventData, eventFinish, networkControllerSetting, messenger, metricManager);
            }
            else if (settings.IsGroupRideWatch())
            {
                networkController = NetworkControllerWatch.CreateNetworkWatchControllerForGroupRide(serverTimeSync, settings.EventData, networkControllerSetting, messenger, metricManager, clientFirebaseId);
            }
            else
            {
                // The plain ride watcher gets no event data or server time provider, only the
                // shared settings and the client id.
                networkController = NetworkControllerWatch.CreateNetworkWatchControllerForRide(networkControllerSetting, messenger, metricManager, clientFirebaseId);
            }

            return networkController;
        }

        public NetworkControllerWatch BuildWorkoutNetworkController(TrainingScreenSettings settings, Trajectory trajectory, IRouteMaxSpeed maxSpeedProvider, IOrchestratedTraining training, bool hideNetRiders)
        {
            // The training must also be a real-rider training over BaseRouteRider, since the
            // workout controller is built around that interface.
            if (training is not IRealRiderTraining<BaseRouteRider> realRiderTraining)
            {
                throw new ArgumentException($"The training should be of type {typeof(IRealRiderTraining<BaseRouteRider>)} to create a workout network controller.", nameof(training));
            }

            NetworkControllerSetting networkControllerSetting = CreateNetworkControllerSettings(settings, trajectory, maxSpeedProvider);
            if (hideNetRiders)
            {
                // The bitwise OR keeps whatever limitation the server info set and adds incoming
                // limitation on top of it.
                networkControllerSetting.ConnectionLimitation |= MPCommon.Messages.ConnectionLimitationStatus.IncomingLimitation;
            }

            var networkController = new NetworkControllerWorkout(realRiderTraining, networkControllerSetting, messenger, mpLogger, metricManager);
            return networkController;
        }

        public NetworkControllerWatch BuildRouteNetworkController(TrainingScreenSettings settings, Trajectory trajectory, IRouteMaxSpeed maxSpeedProvider, IOrchestratedTraining training, Sydenor.Backend.Route.Detail.EventFinish eventFinish, bool hideNetRiders)
        {
            NetworkControllerSetting networkControllerSetting = CreateNetworkControllerSettings(settings, trajectory, maxSpeedProvider);
            NetworkControllerWatch networkController;
            // The race and group ride branches never read hideNetRiders, so those modes keep the
            // server's limitation unchanged.
            if (settings.IsRace())
            {
                if (training is not RaceTraining raceTraining)
                {
                    throw new ArgumentException($"The training should be of type {typeof(RaceTraining)} to create a race network controller.", nameof(training));
                }
                networkController = new NetworkControllerRaceRide(raceTraining, eventFinish, networkControllerSetting, messenger, mpLogger, metricManager);
            }
            else if (settings.IsGroupRide())
            {
                if (training is not GroupRideTraining groupRideTraining)
                {
                    throw new ArgumentException($"The training should be of type {typeof(GroupRideTraining)} to create a group ride network controller.", nameof(training));
                }
                networkController = new NetworkControllerGroupRide(groupRideTraining, serverTimeSync, networkControllerSetting, messenger, mpLogger, metricManager);
            }
            else
            {
                if (training is not RouteTraining routeTraining)
                {
                    throw new ArgumentException($"The training should be of type {typeof(RouteTraining)} to create a route network controller.", nameof(training));
                }
                // Plain route rides honour hideNetRiders the same way workouts do.
                if (hideNetRiders)
                {
                    networkControllerSetting.ConnectionLimitation |= MPCommon.Messages.ConnectionLimitationStatus.IncomingLimitation;
                }
                networkController = new NetworkControllerRide(routeTraining, networkControllerSetting, messenger, mpLogger, metricManager);
            }

            return networkController;
        }

        private static NetworkControllerSetting CreateNetworkControllerSettings(TrainingScreenSettings settings, Trajectory trajectory, IRouteMaxSpeed maxSpeedProvider)
        {
            MultiplayerServerInfo mpInfo = settings.MultiplayerServerInfo;
            // The client app id joins the platform name and the Unity application version with
            // "//". Forced preset ids come from event data first. Group ride values are used when
            // event data is null or has no value for that id.
            NetworkControllerSetting networkControllerSetting = new NetworkControllerSetting
            {
                Trajectory = trajectory,
                RouteMaxSpeed = maxSpeedProvider,
                RouteId = settings.Route.Id,
                MpClientAppId = PlatformMethods.GetPlatform() + "//" + Application.version,
                MpEndPointUrl = mpInfo.ConnectionString,
                ConnectionLimitation = mpInfo.ConnectionLimitation,
                TrainingSessionId = settings.SessionId.ToString(),
                ForceMalePresetId = settings.EventData?.ForcePresetMaleId ?? settings.GroupRide?.ForcePresetMaleId,
                ForceFemalePresetId = settings.EventData?.ForcePresetFemaleId ?? settings.GroupRide?.ForcePresetFemaleId,
            };
            // Logs the endpoint that the built controller will connect to.
            Log.Info("Multiplayer server info has been set: {Uri}", networkControllerSetting.MpEndPointUrl);
            return networkControllerSetting;
        }
    }
}
