/*
 * Creates and drives the AR scene for a training and reports whether it has finished loading.
 * InitAR builds an "AR" GameObject with a TrainingARController and configures it from the screen
 * settings, the trajectory, the rider update resolver, the remote user settings and the
 * ride-screen customization. It leaves the controller paused unless the event is a group ride with
 * a virtual leader. PreparationStatus combines the controller's own IsPrepared flag, a failure
 * flag set when InitAR throws, and a timeout counted from the start of InitAR. The constructor
 * subscribes to the messenger so that remote settings changes reach the live controller, and
 * Dispose unsubscribes and destroys the AR GameObject.
 */
using System;
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.Backend.Training.Settings;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Settings;
using Sydenor.UI.Sys.Video;
using Sydenor.UI.Training.AR;
using PeldaRia.GeoMaths;
using PeldaRia.Logging;
using PeldaRia.Utils.Clocks;
using UnityEngine;
using TrainingARController = Sydenor.UI.Training.AR.TrainingARController;
using Object = UnityEngine.Object;
using OtherRidersPowerUnit = Sydenor.Backend.Training.Customization.OtherRidersPowerUnit;

namespace Sydenor.UI.Training.OrchestratedTraining.Controllers
{
    public class ArOrchestratedController :
        IOrchestratedController,
        IOrchestratedPreparable,
        IHandle<UserSettingsRemoteChangedMessage>
    {
        /// <summary>
        /// Seconds allowed between the start of InitAR and the AR controller reporting prepared.
        /// For example, if InitAR started at 10 s and the controller is still unprepared at 51 s,
        /// the status reads ARTimeout.
        /// </summary>
        private const float PrepareTimeout = 40f;

        private static readonly ILogger Log = SydenorLogger.GetLogger();

        private readonly Trajectory trajectory;
        private readonly RidersUpdateResolver updateResolver;
        private readonly IUserSettingsManager userSettingsManager;
        private readonly IRideScreenCustomizationManager customizationManager;
        private readonly IEventAggregator messenger;
        private readonly RideScreenVariant rideScreenVariant;
        private readonly RouteVideo video;
        private readonly TrainingScreenSettings settings;

        /// <summary>
        /// Null until InitAR runs; HasTimedOut measures from this stamp.
        /// </summary>
        private TimeSpan? startInitARTimestamp;
        /// <summary>
        /// Set only in the catch block of InitAR and never cleared.
        /// </summary>
        private bool hasFailed;

        public TrainingARController ArController { get; private set; }

        public OrchestratedPreparationStatus PreparationStatus
        {
            get
            {
                // The checks run in this order, so a prepared controller reads Success, and a
                // failure is reported ahead of a timeout.
                if (IsPrepared)
                {
                    return OrchestratedPreparationStatus.Success;
                }

                if (hasFailed)
                {
                    return OrchestratedPreparationStatus.ARError;
                }

                if (HasTimedOut)
                {
                    return OrchestratedPreparationStatus.ARTimeout;
                }

                return OrchestratedPreparationStatus.Preparing;
            }
        }

        private bool IsPrepared => ArController != null && ArController.IsPrepared;

        /// <summary>
        /// Stays false until InitAR has stamped the start time, so an AR that was never started
        /// reads Preparing, not ARTimeout.
        /// </summary>
        private bool HasTimedOut => !IsPrepared && startInitARTimestamp.HasValue && PrepareTimeout < Clock.SecondsSince(startInitARTimestamp.Value);

        public ArOrchestratedController(
            Trajectory trajectory,
            RidersUpdateResolver updateResolver,
            IUserSettingsManager userSettingsManager,
            TrainingScreenSettings settings,
            RouteVideo video,
            IRideScreenCustomizationManager customizationManager,
            IEventAggregator messenger)
        {
            this.trajectory = trajectory;
            this.updateResolver = updateResolver;
            this.userSettingsManager = userSettingsManager;
            this.settings = settings;
            this.video = video;
            this.customizationManager = customizationManager;
            this.messenger = messenger;

            // Computed once here and reused for the AR initialization and for both nearby-riders
            // widget lookups, so it reflects the settings as they were at construction.
            rideScreenVariant = settings.ToRideScreenVariant();

            // The subscription starts at construction, before InitAR, so settings messages can
            // arrive while ArController is still null. The handler checks for that case.
            messenger.Subscribe(this);
        }

        public void InitAR()
        {
            try
            {
                // Stamped before anything can throw, so every call starts the timeout clock.
                startInitARTimestamp = Clock.Now;

                GameObject trainingARControllerObject = new GameObject("AR");
                trainingARControllerObject.layer = 9;

                ArController = trainingARControllerObject.AddComponent<TrainingARController>();
                ArController.Initialize(video, settings.ArData, trajectory, settings.ArRoute, settings.Friends, rideScreenVariant);
                ArController.SetUpdateResolver(updateResolver);

                ArController.AllowStartOrder = updateResolver.AllowStartOrder;
                ArController.AllowPanorama = userSettingsManager.GetRemoteSettings().AllowPanorama;
                ArController.RiderCameraDistance = userSettingsManager.GetRemoteSettings().RiderCameraDistance;
                ArController.OtherRidersPowerUnit = customizationManager.GetNearbyRidersWidget(rideScreenVariant).IndicatorUnit;

                // The controller starts out paused. It resumes later through this class's Resume,
                // or at once below for group rides with a virtual leader.
                ArController.Pause();

                ArController.ActivityTrainingType = settings.ActivityTrainingType;

                // Online race mode means there is event data that is not a group ride. The group
                // leader id comes from the group ride settings, or else from the event data when
                // that is a group ride event.
                ArController.OnlineRaceMode = (settings.EventData != null) && (settings.GroupRide == null);
                ArController.GroupLeaderFirebaseUid = settings.GroupRide?.LeaderId ?? (settings.EventData as EventGroupRideDetail)?.LeaderId;
                // Without event data, idle animations are locked.
                if (settings.EventData == null)
                {
                    ArController.LockIdleAnimations = true;
                }

                // For multi-lap events, the lap count from EventData and the lap distance from the
                // route overview are passed on.
                if (settings.IsMultiLap())
                {
                    ArController.SetMultiLap(settings.EventData.Laps, settings.Route.RouteOverview.LapDistanceMeters);
                }
                
                if (settings.EventData is EventGroupRideDetail groupRideDetail && groupRideDetail.VirtualLeaderSetting != null)
                {
                    ArController.Resume();
                }
            }
            catch (Exception ex)
            {
                // On any exception the failure flag is set and any partly built AR GameObject is
                // destroyed, so PreparationStatus can report ARError.
                hasFailed = true;
                if (ArController != null)
                {
                    Object.Destroy(ArController.gameObject);
                }

                Log.Error(ex, "Loading asset file failed: {Message}", ex.Message);
            }
        }

        /// <summary>
        /// Resume, Pause and SetInWarmUp do nothing before InitAR has created the controller or
        /// after Dispose has cleared it.
        /// </summary>
        public void Resume()
        {
            if (ArController == null)
            {
                return;
            }

            ArController.Resume();
        }

        public void Pause()
        {
            if (ArController == null)
            {
                return;
            }

            ArController.Pause();
        }

        public void SetInWarmUp(bool isInWarmUp)
        {
            if (ArController == null)
            {
                return;
            }

            ArController.InWarmUp = isInWarmUp;
        }

        public void Dispose()
        {
            messenger.Unsubscribe(this);

            if (ArController != null)
            {
                Object.Destroy(ArController.gameObject);
                ArController = null;
            }
        }
        
        /// <summary>
        /// The nearby-riders power unit is read again from the customization manager, not from the
        /// message. The camera distance comes from the message data. Each value is assigned only
        /// when it differs from the current one.
        /// </summary>
        void IHandle<UserSettingsRemoteChangedMessage>.Handle(UserSettingsRemoteChangedMessage message)
        {
            if (ArController == null)
            {
                return; //whatever. AR controllerObject is not activated yet, or AR controllerObject already destroyed
            }

            var newRidersCustomization = customizationManager.GetNearbyRidersWidget(rideScreenVariant).IndicatorUnit;
            if (ArController.OtherRidersPowerUnit != newRidersCustomization)
            {
                ArController.OtherRidersPowerUnit = newRidersCustomization;
            }
            
            if (ArController.RiderCameraDistance != message.Data.RiderCameraDistance)
            {
                ArController.RiderCameraDistance = message.Data.RiderCameraDistance;
            }
        }
    }
}
