/*
 * Drives the training screen for a fixed-target workout that runs in one of two modes, chosen from
 * the settings' activity type: power control or slope control. CreateTraining builds the matching
 * training object, and the Training cast, the slope-mode check, the pause stats and the summary
 * all branch on that same choice. In slope mode the increase and decrease buttons shift virtual
 * gears when a shifting controller exists and otherwise nudge the target. When no video is
 * available, InitVideo saves the main camera's clear flags and background and paints it solid
 * black, and OnDestroy restores only what was saved.
 */
using Sydenor.Backend.Device.Shifting.VirtualGearing;
using System;
using System.Threading;
using PeldaRia.Utils.Threading;
using UnityEngine;
using PeldaRia.AR;
using Sydenor.UI.UIToolkit.Training;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Workout.Model;
using Sydenor.UI.Training;
using Sydenor.Backend.Activity.Summary.Model;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.Workout.ControlWorkout;
using Sydenor.UI.UIToolkit.Training.RideAlert;
using Sydenor.Backend.Network.SignalR.Hubs.Chat;
using Sydenor.Backend.PersonalRecords.Model;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.FreeRide;
using Sydenor.Backend.Training.Menu.Model;
using Sydenor.Backend.Training.Riders.Checkers;
using Sydenor.Backend.Training.Settings;

namespace Sydenor.UI.Workout.Training.ControlWorkout
{
    public class ControlWorkoutTrainingScreenController : BaseNewTrainingScreenController<FreeRideRider>, IControlWorkoutTrainingScreenController
    {
        private Camera mainCamera;
        /// <summary>
        /// Null means InitVideo never changed the camera, so OnDestroy leaves the matching setting
        /// untouched.
        /// </summary>
        private CameraClearFlags? cameraClearFlagBackup;
        private Color? cameraBackgroundColorBackup;

        public FreeRideTraining Training => training as FreeRideTraining;

        private ControlWorkoutTrainingScreen Screen => screen as ControlWorkoutTrainingScreen;
        /// <summary>
        /// Only slope-control training counts as this mode; power-control training takes every
        /// other branch in this class.
        /// </summary>
        private bool IsInSimControlMode => Training is SlopeControlWorkoutTraining;

        public override RideScreenVariant RideScreenVariant => RideScreenVariant.Workout;

        /// <summary>
        /// In slope mode a connected shifting controller gets an easier gear instead of a target
        /// change. Without one, the target drops by 0.001 within [-0.01, 0.2], so -0.0095 becomes
        /// -0.01 rather than -0.0105. In the other mode it steps by 5 within [0, 2000], so 3
        /// becomes 0.
        /// </summary>
        public override void HandleDecrease()
        {
            if (IsInSimControlMode)
            {
                if (deviceSetManager?.BikeDeviceSet?.ShiftingAdapter?.Controller != null)
                {
                    deviceSetManager?.BikeDeviceSet?.ShiftingAdapter?.Controller?.ApplyShift(ShiftAction.GearEasier);
                }
                else
                {
                    Training.TargetValue = Math.Clamp(Training.TargetValue - 0.001f, -0.01f, 0.2f);
                }
            }
            else
            {
                Training.TargetValue = Math.Clamp(Training.TargetValue - 5, 0, 2000);
            }
        }
        
        /// <summary>
        /// Mirrors HandleDecrease with a harder gear or a raised target. For example, 0.1995 +
        /// 0.001 clamps to 0.2, and 1998 + 5 clamps to 2000.
        /// </summary>
        public override void HandleIncrease()
        {
            if (IsInSimControlMode)
            {
                if (deviceSetManager?.BikeDeviceSet?.ShiftingAdapter?.Controller != null)
                {
                    deviceSetManager?.BikeDeviceSet?.ShiftingAdapter?.Controller?.ApplyShift(ShiftAction.GearHarder);
                }
                else
                {
                    Training.TargetValue = Math.Clamp(Training.TargetValue + 0.001f, -0.01f, 0.2f);
                }
            }
            else
            {
                Training.TargetValue = Math.Clamp(Training.TargetValue + 5, 0, 2000);
            }
        }

        protected override void Awake()
        {
            base.Awake();

            // Captured once, so InitVideo and OnDestroy change and restore the same camera even if
            // another camera later becomes main.
            this.mainCamera = Camera.main;
        }

        protected override void InitMovingChecker()
        {
            // Only the first time span differs between the modes: 60 seconds for slope control and
            // 2 seconds otherwise. Both checkers report changes through OnMovingChanged.
            if (settings.ActivityTrainingType == ActivityTrainingType.SlopeControlWorkout) // SIM in control mode
            {
                this.motionChecker = new PedalingChecker(deviceSetManager, TimeSpan.FromSeconds(60), TimeSpan.FromSeconds(2)) { ActivityChangedAction = OnMovingChanged };
            }
            else
            {
                this.motionChecker = new PedalingChecker(deviceSetManager, TimeSpan.FromSeconds(2), TimeSpan.FromSeconds(2)) { ActivityChangedAction = OnMovingChanged };
            }
        }

        protected override void UpdateShiftingControlsVisibility()
        {
            // Screen is an as-cast, so it is null when the screen is of another type, and the
            // update is then skipped.
            if (Screen == null)
            {
                return;
            }

            Screen.ShowShiftingControls(AreShiftingButtonsEnabled(deviceSetManager?.BikeDeviceSet));
        }

        protected override void UpdateDrafting()
        {
            // Drafting receives the route slope at the main rider's current distance together with
            // the rider's speed.
            draftingController?.Update(Training.Route.GetSlope(Training.MainRider.RouteDistance), Training.MainRider.Speed, this.trainingARController);
        }

        /// <summary>
        /// Shifting buttons are offered only in slope mode; in power mode the device set is not
        /// consulted at all.
        /// </summary>
        protected override bool AreShiftingButtonsEnabled(Backend.DeviceSet.BikeDeviceSet deviceSet)
        {
            if (!IsInSimControlMode)
            {
                return false;
            }

            return base.AreShiftingButtonsEnabled(deviceSet);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // The backups exist only if InitVideo found no video, so the camera is otherwise left
            // as it is.
            if (cameraClearFlagBackup != null)
            {
                mainCamera.clearFlags = cameraClearFlagBackup.Value;
            }
            if (cameraBackgroundColorBackup != null)
            {
                mainCamera.backgroundColor = cameraBackgroundColorBackup.Value;
            }
        }

        public override void ShowRideAlert(RideAlertData data)
        {
            Screen.ShowRideAlert(data);
        }

        /// <summary>
        /// The view model is chosen from the runtime training type. Any other type, or a null
        /// Training, throws ArgumentOutOfRangeException.
        /// </summary>
        public TrainingPausedStatsViewModel GetPausedStats()
        {
            return Training switch
            {
                PowerControlWorkoutTraining => new PowerControlWorkoutTrainingPausedStatsViewModel(Training, careerManager, weeklyGoalManager, UnitSystem),
                SlopeControlWorkoutTraining => new SlopeControlWorkoutTrainingPausedStatsViewModel(Training, careerManager, weeklyGoalManager, UnitSystem),
                _ => throw new ArgumentOutOfRangeException(nameof(Training), $"The controller does not support this type of training [Type: {Training?.GetType()}]")
            };
        }

        public override void Initialize(TrainingScreenSettings screenSettings, CancellationToken ct,
            Action<TrainingPreparedResult, TrainingScreen> prepareFinished)
        {
            base.Initialize(screenSettings, ct, prepareFinished);

            // Screen is used without a null check here, so this requires the screen to be a
            // ControlWorkoutTrainingScreen.
            Screen.Init(screenSettings, trainingCareerSessions, careerManager, reverseTrialController, deviceSetManager, customizationManager, kudosManager, userSettingsManager, rideChatController);

            if (!IsInSimControlMode) // during free ride the ride alerts are hidden, so don't join the chat anyway
            {
                // The join is started through AsyncCall and is not awaited, so Initialize returns
                // before the chat is joined.
                JoinRideChatAsync(RideChatMode.WorkoutRider).AsyncCall();
            }
        }

        protected override void InitVideo()
        {
            base.InitVideo();

            if (!VideoAvailable)
            {
                // The backups must be taken before the overwrite below, or OnDestroy would restore
                // black instead of the original settings.
                cameraClearFlagBackup = this.mainCamera.clearFlags;
                cameraBackgroundColorBackup = this.mainCamera.backgroundColor;

                this.mainCamera.clearFlags = CameraClearFlags.SolidColor;
                this.mainCamera.backgroundColor = Color.black;
            }
        }
        
        protected override void DoPauseTraining()
        {
            base.DoPauseTraining();
            
            screen.PauseRide();
        }

        protected override BaseRouteTraining<FreeRideRider> CreateTraining()
        {
            // Both modes pass the same route data, trajectory, target value and session id. Any
            // other activity type throws.
            return settings.ActivityTrainingType switch
            {
                ActivityTrainingType.PowerControlWorkout => trainingManager.CreatePowerControlWorkoutTraining(this.RouteData, this.trajectory, settings.TargetValue,
                    TrainingSessionId),
                ActivityTrainingType.SlopeControlWorkout => trainingManager.CreateSlopeControlWorkoutTraining(this.RouteData, this.trajectory, settings.TargetValue,
                    TrainingSessionId),
                _ => throw new ArgumentOutOfRangeException("ActivityTrainingType",
                    $"The controller does not support this type of training activity [Type: {settings.ActivityTrainingType}]")
            };
        }

        protected override ActivitySummaryViewModel CreateSummary(ITrainingActivity activity)
        {
            // The personal-records analysis runs through TrySafeExecute with a logged message, and
            // its result feeds whichever summary is built below.
            var personalRecordsData = TrySafeExecute(() => this.personalRecordsManager.AnalyzeActivityForRecords(activity, Training.MainRider), 
                "Error while getting personal records widget data for activity summary");

            // Both supported activity types use the same summary view model; any other type
            // throws.
            return activity.ActivityType switch
            {
                ActivityTrainingType.PowerControlWorkout => new ControlWorkoutActivitySummaryViewModel(activity, trainingCareerSessions, RouteData, personalRecordsData),
                ActivityTrainingType.SlopeControlWorkout => new ControlWorkoutActivitySummaryViewModel(activity, trainingCareerSessions, RouteData, personalRecordsData),
                _ => throw new ArgumentOutOfRangeException("ActivityType", $"The controller does not support this type of training activity [Type: {activity.ActivityType}]")
            };
        }

    }
}
