/*
 * Runs the focus-mode route training screen: it builds its widgets from named visual elements,
 * connects them to a RouteTrainingScreenController, and routes controller calls to widgets,
 * dialogs and follow-up screens. LoadViews must run before Init and SetNewTraining, because those
 * calls use the widget instances it creates. Init subscribes hardware increase and decrease input
 * to the controller, and Close removes that subscription. Update hides the ride-control widget
 * while a countdown, warm-up or cool-down is active, and OpenMenu refuses to open the menu
 * whenever that widget is hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Sydenor.Backend.Career;
using Sydenor.Backend.Career.Session;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Kudos;
using Sydenor.Backend.Recommendation.Model;
using Sydenor.Backend.Route;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Riders.Checkers;
using Sydenor.Backend.Training.Route;
using Sydenor.Backend.Training.Settings;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Device.Cycling;
using Sydenor.UI.ReverseTrial;
using Sydenor.UI.Training;
using Sydenor.UI.Training.AR;
using Sydenor.UI.Training.Climbs;
using Sydenor.UI.Training.EventFinish;
using Sydenor.UI.Training.RouteSegments;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.RideNext;
using Sydenor.UI.UIToolkit.Training.CountDown;
using Sydenor.UI.UIToolkit.Training.Finished;
using Sydenor.UI.UIToolkit.Training.FocusMode;
using Sydenor.UI.UIToolkit.Training.Main;
using Sydenor.UI.UIToolkit.Training.Menu;
using Sydenor.UI.UIToolkit.Training.Profile;
using Sydenor.UI.UIToolkit.Training.RideAlert;
using Sydenor.UI.UIToolkit.Training.Shifting;
using UnityEngine;

namespace Sydenor.UI.UIToolkit.Training
{
    /// <summary>
    /// Focus-mode variant of TrainingScreen that also serves as the route training screen for
    /// RouteTrainingScreenController, which calls back into the public Show, Hide and dialog
    /// methods below.
    /// </summary>
    public class FocusTrainingScreen : TrainingScreen, IRouteTrainingScreen
    {
        /// <summary>
        /// Assigned in the Unity inspector and handed to FocusModeWidgets in LoadViews.
        /// </summary>
        [SerializeField] private MainWidgetIndicators mainWidgetIndicators;

        public override string AnalyticName => "focus-route-training";

        #region Widgets

        /// <summary>
        /// Each widget wraps one named element under root and is created in LoadViews, so these
        /// fields are null until then.
        /// </summary>
        private RouteProfileWidget profileWidget;
        private CountDownWidget countDownWidget;
        private FinishedPopUp finishedPopUp;

        private FocusModeWarmupWidget warmUpWidget;
        private FocusModeRideControlWidget rideControlWidget;
        private FocusModeCooldownWidget cooldownWidget;
        private ShiftingControlWidget shiftingControlWidget;
        
        /// <summary>
        /// Groups the focus widgets under the "FocusWidgets" element and receives the route, the
        /// ride customization manager and the main rider.
        /// </summary>
        private FocusModeWidgets widgets;

        #endregion

        #region Init

        /// <summary>
        /// Minimum and maximum are both 1920x1080, which pins the reference resolution to one size.
        /// </summary>
        protected override Vector2Int? MinimumReferenceResolution => new Vector2Int(1920, 1080);
        protected override Vector2Int? MaximumReferenceResolution => new Vector2Int(1920, 1080);

        /// <summary>
        /// Set only by CreateController, which stores the same instance in baseController.
        /// </summary>
        private RouteTrainingScreenController Controller { get; set; }
        /// <summary>
        /// Looked up on the screen stack at each access; OpenMenu reads null as "not on the stack"
        /// and then creates a menu screen.
        /// </summary>
        private TrainingMenuScreen MenuScreen => UIController.Instance.ScreenStack.GetScreen<TrainingMenuScreen>();

        protected override void Awake()
        {
            base.Awake();
            // Sets the base-class KeepActive flag right after base.Awake.
            KeepActive = true;
        }

        #endregion

        protected override void Update()
        {
            // For example, while the countdown runs or warm-up is active, shouldDisplay is false
            // and the ride controls hide; a missing countdown widget counts as not running.
            var shouldDisplay = !(countDownWidget?.IsRunning ?? false) && !Controller.IsWarmUpOrCoolDownActive;
            // Exits early when the display state is unchanged, so the visibility change and ReScan
            // happen only on a transition, not every frame.
            if (shouldDisplay == rideControlWidget.GetDisplay())
            {
                return;
            }

            rideControlWidget.SetDisplay(shouldDisplay);
            ReScan();
        }

        /// <summary>
        /// Expects LoadViews to have run already, because every widget call here dereferences a
        /// widget field.
        /// </summary>
        public void Init(TrainingScreenSettings settings, RidersUpdateResolver updateResolver, HashSet<CareerTrainingSession> trainingSessions, CareerManager careerManager,
            RouteSegmentsController routeSegmentsController, RouteClimbsController routeClimbsController, IRideScreenCustomizationManager rideCustomizationManager,
            ReverseTrialController reverseTrialController, EventFinishController eventFinishController, TrainingARController arController, KudosManager kudosManager, 
            IUserSettingsManager userSettingsManager, IRouteManager routeManager, DeviceSetManager deviceSetManager)
        {
            trainingScreenSettings = settings;

            widgets.Init(settings.Route, rideCustomizationManager);
            // The two null arguments and the trailing false go to RouteProfileWidget as given; the
            // group ride leader id is null when the ride is not a group ride.
            profileWidget.Init(settings.Route, updateResolver, settings.CanPinDrag(), null, null, settings.GroupRide?.LeaderId, false);
            // Passes OpenMenu as the widget's menu callback, so the widget's menu action goes
            // through the same visibility and soft-enabled checks as Escape.
            rideControlWidget.Init(Controller, settings, eventFinishController, trainingSessions, careerManager, rideCustomizationManager, reverseTrialController, OpenMenu);
            shiftingControlWidget.Init(deviceSetManager);

            // These handlers are the same ones the on-screen shifting buttons get in LoadViews, so
            // hardware and touch shifting reach the same controller methods. Close removes these
            // subscriptions.
            InputController.Instance.Increase += Controller.HandleIncrease;
            InputController.Instance.Decrease += Controller.HandleDecrease;

            UpdateWidgetVisibility(TrainingUiInactive);
        }

        public override void SetNewTraining(IRealRiderTraining<BaseRouteRider> training)
        {
            // A null training gives a null main rider, so the profile and focus widgets get null
            // and UpdateWidgetVisibility receives true.
            var mainRider = training?.MainRider;

            rideControlWidget.SetTraining(training);

            profileWidget.SetRider(mainRider);
            widgets.SetRider(mainRider);

            UpdateWidgetVisibility(training == null);
        }

        public override void OnEscape()
        {
            OpenMenu();
        }

        public override void PauseRide()
        {
            // While the start-over or teleport dialog is the current dialog, a pause request does
            // not open the menu over it.
            if (CurrentDialog is StartOverOrTeleportDialog)
            {
                return;
            }

            OpenMenu();
        }
        
        public void BringToFront()
        {
            Screens.PopTo(this);
        }

        public void ShowShiftingControls(bool display)
        {
            shiftingControlWidget?.SetDisplay(display);
            ReScan();
        }

        #region Create And Load

        /// <summary>
        /// The single assignment stores the new component in both baseController and Controller, so
        /// the base class and this screen share one controller.
        /// </summary>
        protected override UitkScreenController CreateController() => baseController = Controller = gameObject.AddComponent<RouteTrainingScreenController>();
 
        /// <summary>
        /// Builds the menu options once, when OpenMenu first creates a menu screen. Values computed
        /// here, such as the pause button's enabled flag, are fixed at that moment. Lambdas such as
        /// the settings action read Controller.Training when they are clicked.
        /// </summary>
        private TrainingMenuScreenContext CreateMenuScreenContext()
        {
            return new TrainingMenuScreenContext
            {
                SensorsButton = new TrainingMenuScreenContextButton(true, () => { Screens.Push(CyclingPairedDevicesScreenBase.CreateScreen()); }),
                SettingsButton = new TrainingMenuScreenContextButton(true, () => { OpenSettingsScreen(Controller.Training.MainRider.RealityLevelModified); }),
                CustomizeButton = new TrainingMenuScreenContextButton(false),
                FindRiderButton = new TrainingMenuScreenContextButton(false),
                HideInterfaceToggle = new TrainingMenuScreenContextToggleButton(false),
                MapViewKeepNorthUpToggle = new TrainingMenuScreenContextToggleButton(false),
                PauseButton = new TrainingMenuScreenContextButton(!Controller.Training.IsPrepared && !Controller.IsCompetitiveMode, Controller.PauseTraining),
                ResumeButton = new TrainingMenuScreenContextButton(true, Controller.ResumeTraining),
                EndButton = new TrainingMenuScreenContextButton(true, Controller.EndRide)
                {
                    OverrideText = Controller.IsCompetitiveMode
                        ? (Controller.IsGroupRide
                            ? I18n.Training.Get("endGroupRideButton")
                            : I18n.Training.Get("endRaceButton"))
                        : I18n.Training.Get("endTheRideButton")
                }
            };
        }

        protected override void LoadViews()
        {
            base.LoadViews();

            // The profile widget reports main-rider position changes to the controller through
            // ChangeMainRiderPosition.
            profileWidget = new RouteProfileWidget(root.AssertQ("RouteProfileWidget"), Controller.ChangeMainRiderPosition);
            countDownWidget = new CountDownWidget(root.AssertQ("CountDownWidget"));
            finishedPopUp = new FinishedPopUp(root.AssertQ("FinishedPopUp"));
            warmUpWidget = new FocusModeWarmupWidget(root.AssertQ("FocusModeWarmupWidget"));
            rideControlWidget = new FocusModeRideControlWidget(root.AssertQ("FocusModeRideControlWidget"));
            cooldownWidget = new FocusModeCooldownWidget(root.AssertQ("FocusModeCooldownWidget"));
            shiftingControlWidget = new ShiftingControlWidget(root.AssertQ("ShiftingButtons"));
            // Wires the on-screen shift buttons to the same controller handlers that Init attaches
            // to InputController.
            shiftingControlWidget.SetActions(Controller.HandleIncrease, Controller.HandleDecrease);

            var widgetsRoot = root.AssertQ("FocusWidgets");
            widgets = new FocusModeWidgets(widgetsRoot, mainWidgetIndicators);

            // The countdown, finished pop-up, warm-up and cool-down widgets start hidden. They
            // stay hidden until the controller calls the matching Start, Init or Show method.
            countDownWidget.SetDisplay(false);
            finishedPopUp.SetDisplay(false);
            warmUpWidget.SetDisplay(false);
            cooldownWidget.SetDisplay(false);

            // Lets the controller query the profile widget's drag position on demand instead of
            // holding a widget reference.
            Controller.CurrentlyDraggingPlayerPositionFunc = () => profileWidget.DraggingPlayerPosition;
            
            UpdateWidgetVisibility(TrainingUiInactive);
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            // Lists the six widgets that take part in navigation; a widget missing from this array
            // would not be among the default targets.
            var templatesScripts = new UitkTemplateScript[] { warmUpWidget, rideControlWidget, cooldownWidget, widgets, profileWidget, shiftingControlWidget};
            var targetVisualElements = templatesScripts.Select(x => x.Root).ToList();

            navigation.Default = targetVisualElements.AsTargetPriorities();

            
            // Every widget gets the full list of roots for each of its four target arguments, so
            // navigation out of any widget can reach any of the six.
            foreach (var t in templatesScripts)
            {
                t.AutoNestedNavigation(
                    navigation, 
                    (UitkNavigation.NavTarget)targetVisualElements,
                    (UitkNavigation.NavTarget)targetVisualElements,
                    (UitkNavigation.NavTarget)targetVisualElements,
                    (UitkNavigation.NavTarget)targetVisualElements);
            }
        }

        #endregion

        #region High Level

        private void OpenMenu()
        {
            // No menu opens while the ride controls are hidden, which includes countdown, warm-up
            // and cool-down, or while their menu button is soft-disabled.
            if (!rideControlWidget.GetDisplay() || !rideControlWidget.IsMenuButtonSoftEnabled)
            {
                return;
            }

            var menuScreen = MenuScreen;
            var isInScreenStack = menuScreen != null;

            // An existing menu screen on the stack is reused with its original context; only a
            // newly created one is initialised and pushed.
            if (!isInScreenStack)
            {
                menuScreen = UitkScreensManager.Instance.InstantiateScreen<TrainingMenuScreen>();
                menuScreen.Init(CreateMenuScreenContext());
            }

            if (!isInScreenStack)
            {
                Screens.Push(menuScreen);
            }

            // A paused controller fills the menu with paused stats before marking it paused;
            // otherwise the menu is set to not paused, including when it is reused.
            if (Controller.IsPaused)
            {
                menuScreen.SetPauseData(Controller.GetPausedStats());
                menuScreen.SetPaused(true);
                return;
            }

            menuScreen.SetPaused(false);
        }

        public void ShowEndTrainingConfirmationDialog(Action continueAction, Action endAction)
        {
            string dialogTitle;
            string endButtonLabel;

            // Description stays null and the continue label stays generic except in the solo race
            // branch, which overrides both.
            string description = null;
            string continueButtonLabel = I18n.General.Get("continueButton");

            if (Controller.IsCompetitiveMode)
            {
                if (Controller.IsGroupRide)
                {
                    dialogTitle = I18n.Training.Get("endGroupRideConfirmationDialogTitle");
                    endButtonLabel = I18n.Training.Get("endGroupRideButton");
                }
                else
                {
                    dialogTitle = I18n.Training.Get("endRaceConfirmationDialogTitle");
                    description = I18n.Get("EndRaceDialogDescription");
                    continueButtonLabel = I18n.Get("EndRaceDialogContinue");
                    endButtonLabel = I18n.Training.Get("endRaceButton");
                }
            }
            else if (Controller.TutorialMode)
            {
                dialogTitle = I18n.Get("TutorialEndDialogTitle");
                continueButtonLabel = I18n.Get("TutorialEndDialogNo");
                endButtonLabel = I18n.Get("TutorialEndDialogYes");
            }
            else
            {
                endAction?.Invoke();
                return;
            }


            // Continue uses the default style and End uses the danger style, with continueAction
            // and endAction bound to those buttons.
            var dialog = new SimpleUitkDialog(
                dialogTitle,
                description,
                new SimpleUitkDialog.ButtonDefinition(SimpleUitkDialog.ButtonStyle.Default, continueButtonLabel, continueAction),
                new SimpleUitkDialog.ButtonDefinition(SimpleUitkDialog.ButtonStyle.Danger, endButtonLabel, endAction));

            ShowDialog(dialog, false);
        }

        public void InitContinueFromLastPositionDialog(ITraining training, PedalingChecker pedalingChecker, Action onStartOverAction, Action onContinueAction)
        {
            // No dialog is shown without a pedaling checker, so neither callback runs in that
            // case.
            if (pedalingChecker == null)
            {
                return;
            }

            ShowDialog(new ContinueFromLatestPositionOnRouteDialog(training, pedalingChecker, onStartOverAction, onContinueAction, trainingScreenSettings.FocusMode), false);
        }

        public void ShowTeleportConfirmationDialog(Action confirmAction, Action cancelAction)
        {
            // Here the "don't move" cancel choice is the highlighted button and moving anyway uses
            // the default style.
            var dialog = new SimpleUitkDialog(
                I18n.Get("TeleportConfirmationDialogTitleLabel"),
                I18n.Get("TeleportConfirmationDialogDescription"),
                new SimpleUitkDialog.ButtonDefinition(SimpleUitkDialog.ButtonStyle.Highlight, I18n.Get("TeleportConfirmationDialogDontMoveButton"), cancelAction),
                new SimpleUitkDialog.ButtonDefinition(SimpleUitkDialog.ButtonStyle.Default, I18n.Get("TeleportConfirmationDialogMoveAnywayButton"), confirmAction));

            ShowDialog(dialog, false);
        }

        #endregion

        #region Controller Functions - WarmUp/Cooldown

        public void ShowWarmUp(RouteTraining training, WarmupTraining warmup, bool isEvent)
        {
            // Binds the warm-up widget's start action to Controller.StartTraining and its end
            // action to Controller.EndRide; settings and sensors open over this screen.
            warmUpWidget.Init(warmup, Controller.StartTraining, Controller.EndRide, () => { OpenSettingsScreen(Controller.Training.MainRider.RealityLevelModified); }, OpenSensorsScreen);
            ReScan();
        }

        public void HideWarmUp()
        {
            // Only hides the widget; Update re-shows the ride controls once
            // Controller.IsWarmUpOrCoolDownActive turns false.
            warmUpWidget.SetDisplay(false);
        }

        public void ShowCooldown(CooldownTraining cooldown, EventFinishController eventFinishController, bool isEvent)
        {
            // The widget's end action calls Controller.EndRide; the eventFinishController and
            // isEvent arguments are not passed on.
            cooldownWidget.Init(cooldown, Controller.EndRide);
            ReScan();
        }

        public void HideCooldown()
        {
            cooldownWidget.SetDisplay(false);
        }

        #endregion

        #region Controller Functions

        public override void StartCountDown(ITraining training, float newCountDown, Func<float, bool> onCountDownUpdateFunc = null)
        {
            // While the countdown widget reports IsRunning, Update keeps the ride-control widget
            // hidden.
            countDownWidget.Start(training, newCountDown, onCountDownUpdateFunc);
        }

        public override void ShowFinishedPopUp(Func<Task> finishedAction = null)
        {
            finishedPopUp.Start(finishedAction);
            // Refreshes widget visibility after the pop-up starts, using the current
            // TrainingUiInactive value.
            UpdateWidgetVisibility(TrainingUiInactive);
        }

        public void ShowRideNextScreen(RideNextRecommendationViewModel data)
        {
            var rideNextScreen = UitkScreensManager.Instance.InstantiateScreen<RideNextScreen>();
            rideNextScreen.Init(data, trainingScreenSettings.FocusMode);

            // Closes the ride-next screen before running the chosen controller action, so that
            // action runs after the screen has been closed.
            void ActionWithRideNextClose(Action action)
            {
                rideNextScreen.Close();
                action();
            }

            rideNextScreen.OnEnd += ()=> ActionWithRideNextClose(Controller.Close);
            rideNextScreen.OnRideAgain += () => ActionWithRideNextClose(Controller.RideRouteAgain);
            // Route and workout ids from the screen's events are forwarded to the controller
            // unchanged.
            rideNextScreen.OnRideRoute += (id) => ActionWithRideNextClose(() => Controller.RideNextRoute(id));
            rideNextScreen.OnRideWorkout += (workoutId, routeId) => ActionWithRideNextClose(() => Controller.RideNextWorkout(workoutId, routeId));
            
            Screens.Push(rideNextScreen);
        }
        
        private void OpenSensorsScreen()
        {
            var screen = CyclingPairedDevicesScreenBase.CreateScreen();
            Screens.Push(screen);
        }

        public override void Close()
        {
            // Removes the handlers Init attached before the base close runs; the unsubscribe must
            // use the same controller instance that Init used.
            InputController.Instance.Increase -= Controller.HandleIncrease;
            InputController.Instance.Decrease -= Controller.HandleDecrease;
            base.Close();
        }

        public override void HandleUserBanned(string userName, bool isMainRider)
        {
        }

        public void ShowRideAlert(RideAlertData data)
        {
        }

        public void ShowEndOnlineRaceConfirmationDialog()
        {
        }

        public void CompAppToggleHideUI()
        {

        }
        #endregion
    }
}
