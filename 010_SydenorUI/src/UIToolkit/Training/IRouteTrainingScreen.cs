/*
 * View contract for the route training screen. Init receives the screen settings and the managers
 * and controllers the screen draws on, from rider updates and career sessions to kudos, routes and
 * device sets, and SetNewTraining attaches a rider training. The remaining methods drive what the
 * screen shows: the countdown, pause, warm-up and cool-down, the ride-next screen, ride alerts,
 * ban handling, shifting controls, and dialogs for teleporting, ending a ride, ending an online
 * race and continuing from the last position.
 */
using System;
using System.Collections.Generic;
using Sydenor.Backend.Career;
using Sydenor.Backend.Career.Session;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Kudos;
using Sydenor.Backend.Recommendation.Model;
using Sydenor.Backend.Route;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.Route;
using Sydenor.Backend.Training.Riders.Checkers;
using Sydenor.Backend.Training.Settings;
using Sydenor.Backend.User;
using Sydenor.UI.ReverseTrial;
using Sydenor.UI.Training;
using Sydenor.UI.Training.AR;
using Sydenor.UI.Training.Climbs;
using Sydenor.UI.Training.EventFinish;
using Sydenor.UI.Training.RouteSegments;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Training.RideAlert;

namespace Sydenor.UI.UIToolkit.Training
{
    public interface IRouteTrainingScreen
    {
        void Init(TrainingScreenSettings settings, 
            RidersUpdateResolver updateResolver,
            HashSet<CareerTrainingSession> trainingSessions,
            CareerManager careerManager,
            RouteSegmentsController routeSegmentsController,
            RouteClimbsController routeClimbsController,
            IRideScreenCustomizationManager rideCustomizationManager,
            ReverseTrialController reverseTrialController,
            EventFinishController eventFinishController,
            TrainingARController arController,
            KudosManager kudosManager,
            IUserSettingsManager userSettingsManager,
            IRouteManager routeManager,
            DeviceSetManager deviceSetManager);
        void SetNewTraining(IRealRiderTraining<Backend.Training.Riders.BaseRouteRider> training);
        /// <summary>
        /// onCountDownUpdateFunc takes a float and returns a bool, and it may be left null.
        /// </summary>
        void StartCountDown(ITraining training, float newCountDown, Func<float, bool> onCountDownUpdateFunc = null);
        void PauseRide();
        void BringToFront();
        /// <summary>
        /// Confirmation dialogs take a callback for each choice instead of returning a result.
        /// </summary>
        void ShowTeleportConfirmationDialog(Action confirmAction, Action cancelAction);
        void ShowEndTrainingConfirmationDialog(Action continueAction, Action endAction);
        void ShowEndOnlineRaceConfirmationDialog();
        void HideCurrentDialog();
        void ShowWarmUp(RouteTraining training, WarmupTraining warmUp, bool isCompetitiveMode);
        void HideWarmUp();
        /// <summary>
        /// Takes an EventFinishController here as well, although Init also receives one.
        /// </summary>
        void ShowCooldown(CooldownTraining coolDown, EventFinishController eventFinishController, bool isRace);
        void HideCooldown();
        void ShowRideNextScreen(RideNextRecommendationViewModel rideNextData);
        /// <summary>
        /// Takes a PedalingChecker in addition to the start-over and continue callbacks.
        /// </summary>
        void InitContinueFromLastPositionDialog(ITraining training, PedalingChecker pedallingChecker, Action onStartOverAction, Action onContinueAction);
        void ShowRideAlert(RideAlertData data);
        void HandleUserBanned(string userName, bool isMainRider);
        void CompAppToggleHideUI();
        void ShowDialog(UitkDialog dialog, bool showCloseButton = true);
        void ShowShiftingControls(bool display);
    }
}
