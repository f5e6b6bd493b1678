/*
 * Collects analytics for an orchestrated training and sends an activity-completed report when a
 * phase ends. A state-change subscription restarts the timers when training, warm-up or cooldown
 * begins. Each orchestrated update adds the frame time whenever the main rider reports a speed.
 * When warm-up, cooldown or the whole training finishes, the report includes the ratio of that
 * time to the elapsed phase time. Dispose removes the subscription.
 */
using System;
using MPCommon.Messages;
using Sydenor.Backend;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Analytics;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.Backend.Training.OrchestratedTraining.Controllers;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Settings;
using Sydenor.Backend.User;
using PeldaRia.Utils.Threading;
using UnityEngine;

namespace Sydenor.UI.Training.OrchestratedTraining
{
    public class TrainingAnalyticsOrchestratedController : IOrchestratedController, IOrchestratedUpdatable, IDisposable, IRouteActivityAnalyticsData
    {
        private readonly IOrchestratedTrainingController trainingController;
        private readonly NetworkOrchestratedControllerBase networkController;
        private readonly ITrainingAnalyticsManager trainingAnalyticsManager;
        private readonly IUserSettingsManager userSettingsManager;
        private readonly TrainingScreenSettings settings;

        private RouteTrainingOrchestratedController RouteTrainingController => trainingController as RouteTrainingOrchestratedController;

        public bool VideoAvailable => settings.Route.HasVideo && !settings.FocusMode;
        /// <summary>
        /// With no network controller, or no network controller inside it, the status falls back to
        /// NoLimitation.
        /// </summary>
        public ConnectionLimitationStatus ConnectionLimitation => networkController?.NetworkController?.MultiplayerClientDataManager.ConnectionLimitation ?? ConnectionLimitationStatus.NoLimitation;
        public bool DraftingEnabled => settings.IsDraftingEnabled(userSettingsManager);
        public bool TutorialMode => settings.IsTutorial();

        /// <summary>
        /// Time.time at the start of the current phase; the ratio is measured from this point.
        /// </summary>
        private float startTime;

        /// <summary>
        /// Seconds in the current phase during which the main rider had a speed value.
        /// </summary>
        private float powerAvailableTime;

        /// <summary>
        /// Null when the training controller is not a route training controller.
        /// </summary>
        RouteTraining IRouteActivityAnalyticsData.Training => RouteTrainingController?.RouteTraining;

        public TrainingAnalyticsOrchestratedController(
            IOrchestratedTrainingController trainingController,
            ITrainingAnalyticsManager trainingAnalyticsManager,
            IUserSettingsManager userSettingsManager,
            TrainingScreenSettings settings,
            NetworkOrchestratedControllerBase networkController = null) 
        {
            this.trainingController = trainingController;
            this.networkController = networkController;
            this.trainingAnalyticsManager = trainingAnalyticsManager;
            this.userSettingsManager = userSettingsManager;
            this.settings = settings;

            trainingController.StateChanged += OnStateChanged;
        }

        private void OnStateChanged(OrchestratedTrainingState state) 
        {
            switch (state) 
            {
                case OrchestratedTrainingState.Training:
                case OrchestratedTrainingState.WarmUp:
                case OrchestratedTrainingState.Cooldown:
                    startTime = UnityEngine.Time.time;
                    powerAvailableTime = 0;
                    break;
                case OrchestratedTrainingState.WarmUpFinished:
                    // Warm-up and cooldown reports use the route controller's sub-trainings, which
                    // are passed as null when the controller is not a route training controller.
                    trainingAnalyticsManager.SendActivityCompletedAsync(RouteTrainingController?.WarmUpTraining, VideoAvailable, ConnectionLimitation, GetPowerAvailableRatio()).AsyncCall();                    
                    break;
                case OrchestratedTrainingState.CooldownFinished:
                    trainingAnalyticsManager.SendActivityCompletedAsync(RouteTrainingController?.CooldownTraining, VideoAvailable, ConnectionLimitation, GetPowerAvailableRatio()).AsyncCall();
                    break;
                case OrchestratedTrainingState.TrainingFinished:
                    // Workout and free-ride trainings each have their own report overload. Any
                    // other training is reported through this controller itself, which acts as the
                    // analytics data source.
                    switch (trainingController.Training) 
                    {
                        case BaseRouteTraining<Sydenor.Backend.Training.Workout.WorkoutRider> workout:
                            trainingAnalyticsManager.SendActivityCompletedAsync(workout, VideoAvailable, GetPowerAvailableRatio())
                                .AsyncCall();
                            break;
                        case BaseRouteTraining<Sydenor.Backend.Training.FreeRide.FreeRideRider> freeRide:
                            trainingAnalyticsManager.SendActivityCompletedAsync(freeRide, VideoAvailable, GetPowerAvailableRatio())
                                .AsyncCall();
                            break;
                        default:
                            trainingAnalyticsManager.SendActivityCompletedAsync(this)
                                .AsyncCall();
                            break;
                    }
                    break;
            }
        }


        public double GetPowerAvailableRatio()
        {
            var trainingTime = Time.time - startTime;
            // Example: with 60 s elapsed and a speed present for 45 s, the result is 0.75. If no
            // time has passed, the result is -1, so there is no division by zero.
            return trainingTime > 0 ? powerAvailableTime / trainingTime : -1;
        }

        public void OrchestratedUpdate()
        {
            // A NaN speed counts as no power data for the main rider, so that frame is not added.
            var speed = trainingController.Training.MainRider.GetCurrentValue(SydenorAttribute.Speed);
            if (!double.IsNaN(speed))
            {
                // main rider provides speed value => power is available for it   
                powerAvailableTime += Time.deltaTime;
            }
        }

        public void Dispose()
        {
            // Unsubscribing stops state changes from sending reports after disposal.
            trainingController.StateChanged -= OnStateChanged;
        }
    }
}
