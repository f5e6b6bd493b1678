/*
 * Runs the workout ride screen: it picks a controller by feature flag, builds its widgets from the
 * UI tree and binds them to that controller, then takes services in Init and each new training in
 * SetNewTraining. LoadViews and Init both dereference Controller and the widgets, so
 * CreateController and LoadViews must run before Init. Input handlers hooked in Init and LoadViews
 * are removed in Close. The screen also opens the pause menu, runs the countdown and start and
 * finish dialogs, starts tutorials, and builds a mock copy of itself as the preview for the
 * customization screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend.Career;
using Sydenor.Backend.Career.Session;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Kudos;
using Sydenor.Backend.Social.Training.RideChat;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Settings;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Tutorial.Model;
using Sydenor.Backend.User;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Device;
using Sydenor.UI.Device.Cycling;
using Sydenor.UI.ReverseTrial;
using Sydenor.UI.Training;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Training.Braking;
using Sydenor.UI.UIToolkit.Training.Career;
using Sydenor.UI.UIToolkit.Training.Climb;
using Sydenor.UI.UIToolkit.Training.CountDown;
using Sydenor.UI.UIToolkit.Training.Customization;
using Sydenor.UI.UIToolkit.Training.FreeTier;
using Sydenor.UI.UIToolkit.Training.Finished;
using Sydenor.UI.UIToolkit.Training.FtpTest;
using Sydenor.UI.UIToolkit.Training.InRideInstructions;
using Sydenor.UI.UIToolkit.Training.Kudos;
using Sydenor.UI.UIToolkit.Training.Main;
using Sydenor.UI.UIToolkit.Training.Menu;
using Sydenor.UI.UIToolkit.Training.RideAlert;
using Sydenor.UI.UIToolkit.Training.RideChat;
using Sydenor.UI.UIToolkit.Training.Shifting;
using Sydenor.UI.UIToolkit.Training.Time;
using Sydenor.UI.UIToolkit.Training.Tutorial;
using Sydenor.UI.UIToolkit.Training.WorkoutAdjustment;
using Sydenor.UI.UIToolkit.Training.WorkoutErgModeSwitch;
using Sydenor.UI.UIToolkit.Training.WorkoutList;
using Sydenor.UI.UIToolkit.Training.WorkoutProgress;
using Sydenor.UI.UIToolkit.Training.WorkoutTarget;
using Sydenor.UI.UIToolkit.Training.WorkoutTutorial;
using Sydenor.UI.Workout;
using Sydenor.UI.Workout.Training;
using Sydenor.UI.Workout.Training.FtpTest;
using PeldaRia.Utils;
using UnityEngine;
using UnityEngine.UIElements;
using Screens = Sydenor.UI.Common.ScreenSystem.Screens;

namespace Sydenor.UI.UIToolkit.Training
{
    /// <summary>
    /// Workout ride screen. Most ride logic sits in the controller, and this class mostly routes
    /// widget and input events to it.
    /// </summary>
    public class WorkoutTrainingScreen : TrainingScreen
    {
        /// <summary>
        /// Inspector-assigned indicators that LoadViews hands to MainWidget.
        /// </summary>
        [SerializeField] private MainWidgetIndicators mainWidgetIndicators;

        /// <summary>
        /// Soft-disabled by Update while the countdown runs, and OpenMenu returns early in that
        /// state, so the menu cannot open mid-countdown.
        /// </summary>
        private Button menuButton;
        private TimeWidget timeWidget;
        private MainWidget mainWidget;
        private WorkoutProgressWidget progressWidget;
        private WorkoutListWidget segmentListWidget;
        private WorkoutSegmentSkipWidget segmentSkipWidget;
        private WorkoutAdjustmentWidget adjustmentWidget;
        private CareerWidget careerWidget;
        private CountDownWidget countDownWidget;
        private FinishedPopUp finishedPopUp;

        private InRideInstructionWidget instructionWidget;
        private BrakingWidget brakingWidget;
        private WorkoutTargetWidget targetWidget;
        private FreeTierWidget freeTierWidget;
        private RideAlertWidget rideAlert;
        private ShiftingWidget shiftingWidget;
        private FtpTestWidget ftpTestWidget;
        private ErgModeWidget ergModeWidget;
        private KudosSimpleButtonWidget kudosButton;
        private ShiftingControlWidget shiftingControlWidget;
        private RideChatButtonWidget rideChatButtonWidget;
        private RideChatWidget rideChatWidget;
        /// <summary>
        /// Set in Init; OnEscape checks for null before asking whether the chat is open.
        /// </summary>
        private RideChatController rideChatController;

        /// <summary>
        /// Set in Init and read when building the menu, where it decides whether Pause is enabled
        /// during an FTP test.
        /// </summary>
        private IWorkoutFtpTestController ftpTestController;
        /// <summary>
        /// Set in CreateController from the WorkoutBffOrchestration flag; it picks the menu's
        /// Resume action.
        /// </summary>
        private bool isOrchestrated;

        public override string AnalyticName => "workout-training";

        /// <summary>
        /// The same component as baseController, seen through the workout interface.
        /// </summary>
        private IWorkoutTrainingScreenController Controller { get; set; }

        protected override void Awake()
        {
            base.Awake();
            // Asks the base screen to keep this screen active; the effect lives in the base class.
            KeepActive = true;
        }

        protected override void Update()
        {
            // Runs every frame. A missing countdown widget counts as not running, so the button is
            // enabled.
            menuButton?.SetSoftEnabled(!(countDownWidget?.IsRunning ?? false));
        }

        /// <summary>
        /// Must run after LoadViews and CreateController, since it calls into the widgets and reads
        /// Controller.RideScreenVariant.
        /// </summary>
        public void Init(TrainingScreenSettings settings, HashSet<CareerTrainingSession> trainingSessions, CareerManager careerManager, WorkoutEffortController effortController, ReverseTrialController reverseTrialController,
            IWorkoutFtpTestController ftpTestController, DeviceSetManager deviceSetManager, KudosManager kudosManager, IUserSettingsManager userSettingsManager, RideChatController chatController)
        {
            trainingScreenSettings = settings;
            this.ftpTestController = ftpTestController;
            rideChatController = chatController;

            timeWidget.Init(settings);
            mainWidget.Init(Controller.RideScreenVariant, settings.Route, effortController);
            freeTierWidget.Init(reverseTrialController);
            progressWidget.Init(settings.Workout, effortController, settings.Route);
            segmentListWidget.Init(settings.Workout, effortController, Controller.RideScreenVariant);
            careerWidget.Init(trainingSessions, careerManager);
            ftpTestWidget.Init(ftpTestController);
            adjustmentWidget.Init(effortController, ftpTestController);
            instructionWidget.Init(settings, Controller.RideScreenVariant);
            shiftingWidget.Init();
            shiftingControlWidget.Init(deviceSetManager);
            kudosButton.Init(kudosManager, userSettingsManager);
            rideChatButtonWidget.InitForWorkout(userSettingsManager);
            rideChatWidget.InitForWorkout(rideChatController, userSettingsManager);
            // Unread chat counts go from the chat widget straight to the button badge.
            rideChatWidget.SetUnreadMessageCountAction(rideChatButtonWidget.UpdateUnreadCount);

            // Each of these four subscriptions has a matching removal in Close, and Controller
            // must be the same instance then so the delegates match.
            InputController.Instance.Play += Controller.ToggleResumePlay;
            InputController.Instance.Increase += Controller.HandleIncrease;
            InputController.Instance.Decrease += Controller.HandleDecrease;
            InputController.Instance.SkipWorkoutSegment += ToggleIntervalSkipWidget;
        }
        
        public override void SetNewTraining(IRealRiderTraining<BaseRouteRider> training)
        {
            // Main, time and instruction widgets take any rider training. The others get the `as
            // WorkoutTraining` cast, which gives null for any other training type.
            mainWidget.SetTraining(training);
            timeWidget.SetTraining(training);
            progressWidget.SetTraining(training as WorkoutTraining);
            segmentListWidget.SetTraining(training as WorkoutTraining);
            targetWidget.SetTraining(training as WorkoutTraining);
            adjustmentWidget.SetTraining(training as WorkoutTraining);
            instructionWidget.SetTraining(training);
            ergModeWidget.SetTraining(training as WorkoutTraining);
            segmentSkipWidget.SetTraining(training as WorkoutTraining);

            // Passes false, so the new training shows the active, not inactive, widget state.
            UpdateWidgetVisibility(false);
        }

        public override void PauseRide()
        {
            OpenMenu();
        }

        public override void OnEscape()
        {
            // Escape first closes an open ride chat and only opens the menu when no chat is open.
            if(rideChatController != null && rideChatController.IsRideChatOpen)
            {
                rideChatWidget.OnChatToggled();
                return;
            }

            OpenMenu();
        }

        public void TriggerErgModeButtonClick()
        {
            ergModeWidget?.SwitchErgModeState();
        }

        public void ShowShiftingControls(bool display)
        {
            shiftingControlWidget?.SetDisplay(display);
        }

        protected override UitkScreenController CreateController()
        {
            // The flag defaults to false, so the plain WorkoutTrainingScreenController is used
            // unless the flag is on.
            isOrchestrated = IoC.Get<IFeatureFlagManager>().GetBool(FeatureFlag.WorkoutBffOrchestration, false);
            BaseTrainingScreenController concreteController = !isOrchestrated
                ? gameObject.AddComponent<WorkoutTrainingScreenController>()
                : gameObject.AddComponent<OrchestratedWorkoutTrainingScreenController>();

            // The cast needs both controller types to implement IWorkoutTrainingScreenController,
            // or it throws here.
            Controller = (IWorkoutTrainingScreenController)concreteController;
            baseController = concreteController;

            return baseController;
        }

        private TrainingMenuScreenContext CreateMenuScreenContext()
        {
            // Built on every OpenMenu call, so button states reflect the controller's state at
            // that moment.
            return new TrainingMenuScreenContext
            {
                SensorsButton = new TrainingMenuScreenContextButton(true, () =>
                {
                    Screens.Push(CyclingPairedDevicesScreenBase.CreateScreen());
                }),
                SettingsButton = new TrainingMenuScreenContextButton(true, () =>
                {
                    OpenSettingsScreen();
                }),
                CustomizeButton = new TrainingMenuScreenContextButton(true, () =>
                {
                    OpenCustomizeScreen(Controller.RideScreenVariant, this);
                }),
                PauseButton = new TrainingMenuScreenContextButton(Controller.IsFtpTest ? ftpTestController?.CanPause == true : true, Controller.PauseTraining) {OverrideText = I18n.Get("RideScreenMenuPauseWorkout")},
                ResumeButton = new TrainingMenuScreenContextButton(true, isOrchestrated ? Controller.ResumeTraining : ResumeRideWithCountDown) {OverrideText = I18n.Get("RideScreenMenuResumeWorkout")},
                EndButton = new TrainingMenuScreenContextButton(true, () =>
                {
                    Controller.EndRide(false);
                }) {OverrideText = I18n.Get("RideScreenMenuEndWorkout")},
                WorkoutTutorialButton = new TrainingMenuScreenContextButton(!Controller.IsWorkoutTutorial && Controller.IsWorkoutTutorialEligible, PlayTutorial)
            };
        }

        private void PlayTutorial()
        {
            // Pops the menu and anything else above this screen before the tutorial screen is
            // pushed.
            Screens.PopTo(this);
            if (Controller != null && !Controller.IsWorkoutTutorial && Controller.IsWorkoutTutorialEligible)
            {
                InitTutorial(Controller.WorkoutTutorialScenario);
            }
        }

        protected override void LoadViews()
        {
            base.LoadViews();

            // AssertQ looks elements up by name, so these names must match the layout.
            menuButton = root.AssertQ<Button>("MenuButton");
            timeWidget = new TimeWidget(root.AssertQ("TimeWidget"));
            mainWidget = new MainWidget(root.AssertQ("MainWidget"), mainWidgetIndicators);
            progressWidget = new WorkoutProgressWidget(root.AssertQ("WorkoutProgressWidget"));
            segmentListWidget = new WorkoutListWidget(root.AssertQ("WorkoutListWidget"));
            careerWidget = new CareerWidget(root.AssertQ("CareerWidget"));
            countDownWidget = new CountDownWidget(root.AssertQ("CountDownWidget"));
            finishedPopUp = new FinishedPopUp(root.AssertQ("FinishedPopUp"));
            instructionWidget = new InRideInstructionWidget(root.AssertQ("WorkoutInstructionWidget"));
            brakingWidget = new BrakingWidget(root.AssertQ("BrakingWidget"));
            targetWidget = new WorkoutTargetWidget(root.AssertQ("WorkoutTargetWidget"));
            rideAlert = new RideAlertWidget(root.AssertQ("RideAlertWidget"));
            freeTierWidget = new FreeTierWidget(root.AssertQ("FreeTierWidget"));
            ftpTestWidget = new FtpTestWidget(root.AssertQ("FtpTestWidget"));
            shiftingWidget = new ShiftingWidget(root.AssertQ("ShiftingWidget"));
            adjustmentWidget = new WorkoutAdjustmentWidget(root.AssertQ("WorkoutAdjustmentWidget"));
            // Uses adjustmentWidget.SkipButton, so the adjustment widget has to be built first.
            segmentSkipWidget = new WorkoutSegmentSkipWidget(root.AssertQ("WorkoutSegmentSkipWidget"), adjustmentWidget.SkipButton);
            ergModeWidget = new ErgModeWidget(root.AssertQ("ErgModeWidget"));
            kudosButton = new KudosSimpleButtonWidget(root.AssertQ("KudosWidget"));
            shiftingControlWidget = new ShiftingControlWidget(root.AssertQ("ShiftingButtons"));
            rideChatButtonWidget = new RideChatButtonWidget(root.AssertQ("RideChatButtonWidget"));
            rideChatWidget = new RideChatWidget(root.AssertQ("RideChatWidget"));

            // The countdown and finished pop-up start hidden; StartCountDown and ShowFinishedPopUp
            // show them later.
            countDownWidget.SetDisplay(false);
            finishedPopUp.SetDisplay(false);

            menuButton.Clicked(OpenMenu);
            adjustmentWidget.OnSkipToggleClick = ToggleIntervalSkipWidget;
            adjustmentWidget.OnPauseButtonClick = Controller.PauseTraining;
            segmentSkipWidget.SkipInterval = Controller.SkipInterval;
            ergModeWidget.SwitchMode = Controller.SwitchControlMode;
            // While braking is shown, the target widget may not be displayed.
            brakingWidget.OnDisplayChanged = display => { targetWidget.CanBeDisplayed = !display; };
            targetWidget.OnTargetMissedAction = mainWidget.HighlightValues;
            shiftingControlWidget.SetActions(Controller.HandleIncrease, Controller.HandleDecrease);
            rideChatButtonWidget.OnChatButtonClicked += rideChatWidget.OnChatToggled;
            // Removed again in Close.
            InputController.Instance.ChatToggle += rideChatWidget.OnChatToggled;
            // While chat is visible, the erg-mode key switch is off, so typing cannot toggle erg
            // mode.
            rideChatWidget.WidgetVisibilityChanged = visible =>
            {
                ergModeWidget.CanSwitchErgModeWithKey = !visible;
                rideChatButtonWidget.ChangeButtonState(visible);
            };

            // Starts in the inactive layout until a training is set.
            UpdateWidgetVisibility(true);
        }

        protected override void UpdateWidgetVisibility(bool inactive)
        {
            base.UpdateWidgetVisibility(inactive);
            // The menu button is not among the base widgets, so its hidden class is synced here
            // with the base uiHidden flag.
            menuButton.EnableInClassList("ui-hidden", uiHidden);
        }

        protected override void SetUpNavigation(Sydenor.UI.UIToolkit.Common.Navigation.INavigationSetup navigation)
        {
            // Every widget root plus the menu button is a target in every direction, so focus can
            // move freely across widgets. The menu button takes default focus.
            navigation.Default = menuButton;
            var templateScripts = Widgets.OfType<UitkTemplateScript>().ToList();
            var rowNavTarget = Widgets.Select(x => x.Root).Append(menuButton).ToList();
            menuButton.Navigation(navigation)
                .Left(rowNavTarget)
                .Down(rowNavTarget);

            foreach (var templateScript in templateScripts)
            {
                templateScript.AutoNestedNavigation(navigation, rowNavTarget, rowNavTarget, rowNavTarget, rowNavTarget);
            }
        }

        private void OpenMenu()
        {
            // Covers the countdown case from Update.
            if (!menuButton.IsSoftEnabled())
            {
                return;
            }

            //Ignore opening the menu if it is a tutorial screen
            if (Screens.TopScreen is WorkoutTutorialScreen)
            {
                return;
            }

            // An existing menu is reused and only gets a new context; otherwise a new one is
            // created and pushed.
            var menuScreen = UIController.Instance.ScreenStack.GetScreen<TrainingMenuScreen>();
            var menuExists = menuScreen != null;
            if (menuScreen == null)
            {
                menuScreen = UitkScreensManager.Instance.InstantiateScreen<TrainingMenuScreen>();
            }

            menuScreen.Init(CreateMenuScreenContext());

            // With a new menu, screens above this one are popped; with an existing menu, screens
            // above the menu are popped. Both calls pass a predicate that picks out tutorial
            // screens.
            var poppedScreen = !menuExists ? (IScreen)this : menuScreen;
            Screens.PopAbove(poppedScreen, x => x is WorkoutTutorialScreen || x is TutorialScreen);

            if (!menuExists)
            {
                Screens.Push(menuScreen);
            }

            // Paused stats are shown only while paused; otherwise the menu is just set to not
            // paused.
            if (Controller.IsPaused)
            {
                menuScreen.SetPauseData(Controller.GetPausedStats());
                menuScreen.SetPaused(true);
            }
            else
            {
                menuScreen.SetPaused(false);
            }
        }

        public override void StartCountDown(ITraining training, float newCountDown, Func<float, bool> onCountDownUpdateFunc = null)
        {
            // Switches to the inactive widget layout before the countdown starts.
            UpdateWidgetVisibility(true);
            countDownWidget.Start(training, newCountDown, onCountDownUpdateFunc);
        }

        public override void ShowStartTrainingDialog()
        {
            // The dialog's start action is the controller's StartTraining.
            ShowDialog(new StartWorkoutDialog(Controller.StartTraining), false);
        }

        public override void HideStartTrainingDialog()
        {
            // Hides only the start dialog, so other dialogs stay open.
            if (CurrentDialog is StartWorkoutDialog)
            {
                HideCurrentDialog();
            }
        }

        public override void ShowFinishedPopUp(Func<Task> finishedAction = null)
        {
            finishedPopUp.Start(finishedAction);
            UpdateWidgetVisibility(true);
        }

        public override void Close()
        {
            // Mirrors the subscriptions in Init and LoadViews before the base close runs.
            InputController.Instance.ChatToggle -= rideChatWidget.OnChatToggled;
            InputController.Instance.Play -= Controller.ToggleResumePlay;
            InputController.Instance.SkipWorkoutSegment -= ToggleIntervalSkipWidget;
            InputController.Instance.Increase -= Controller.HandleIncrease;
            InputController.Instance.Decrease -= Controller.HandleDecrease;
            base.Close();

            // A mock screen from OpenCustomizeScreen never goes through Init, and its chat widget
            // is not disposed.
            if (!mockMode)
            {
                rideChatWidget.Dispose();
            }
        }

        public void ShowRideAlert(RideAlertData data)
        {
            rideAlert.PushAlert(data);
        }

        public override void ResumeRideWithCountDown()
        {
            // During a tutorial the stack is left alone; otherwise screens above this one are
            // popped first.
            if (Screens.TopScreen is not WorkoutTutorialScreen)
            {
                Screens.PopTo(this);
            }
            
            countDownWidget.ReStart();
        }

        /// <summary>
        /// Builds a second instance of this screen as a preview, pushes it, switches it to mock
        /// mode and removes its controller, so only the views remain. The customization screen then
        /// edits its template widgets, leaving out ClimbWidget.
        /// </summary>
        public static void OpenCustomizeScreen(RideScreenVariant variant = RideScreenVariant.Workout, WorkoutTrainingScreen activeTrainingScreen = null)
        {
            var mockedTraningScreen = UitkScreensManager.Instance.InstantiateScreen<WorkoutTrainingScreen>();
            mockedTraningScreen.name += "(Customization mock)";

            Screens.Push(mockedTraningScreen);
            mockedTraningScreen.InitMockMode(variant);
            // Runs after InitMockMode, which reads no controller members.
            DestroyImmediate(mockedTraningScreen.BaseController);

            var customizationScreen = UitkScreensManager.Instance.InstantiateScreen<CustomizationScreen>();
            customizationScreen.SetWidgets(variant, mockedTraningScreen.Widgets.OfType<UitkTemplateScript>().Where(x => x is not ClimbWidget).ToList());

            // Closing customization closes the mock, then refreshes visibility on the live screen
            // and lets affected widgets rebuild, if one was passed in.
            customizationScreen.OnClose = () =>
            {
                mockedTraningScreen.Close();
                if (activeTrainingScreen == null)
                {
                    return;
                }

                activeTrainingScreen.UpdateWidgetVisibility(activeTrainingScreen.TrainingUiInactive);
                activeTrainingScreen.Widgets.OfType<ICustomizableAffected>().ToList().ForEach(w => w.OnCustomizeUpdate());
            };

            // Each visibility change in customization is applied to the mock preview right away.
            customizationScreen.OnWidgetVisibilityUpdate = () =>
            {
                mockedTraningScreen.UpdateWidgetVisibility(mockedTraningScreen.TrainingUiInactive);
            };

            Screens.Push(customizationScreen);
        }

        /// <summary>
        /// A null scenario does nothing. Any exception is logged, not thrown, so a failed tutorial
        /// leaves the ride running.
        /// </summary>
        public void InitTutorial(RideTutorialScenario scenario)
        {
            if (scenario == null)
            {
                return;
            }

            try
            {
                Screens.PopTo(this);

                var tutorialScreen = UitkScreensManager.Instance.InstantiateScreen<WorkoutTutorialScreen>();
                tutorialScreen.Init(scenario);

                Screens.Push(tutorialScreen);
            }
            catch (Exception e)
            {
                Log.Error(e, "Initialize workout tutorial failed!");
            }
        }

        private void InitMockMode(RideScreenVariant variant)
        {
            // Sets mockMode, which Close checks, and applies the background image class to the
            // screen background element.
            mockMode = true;
            root.AssertQ("ScreenBackground").AddToClassList("background-image");
            Widgets.OfType<ICustomizableMock>().ForEach(x => x.MockInit(variant));

            // Reloading the main widget in the preview also refreshes the segment list.
            mainWidget.OnCustomizeReload += () => ((ICustomizableAffected)segmentListWidget).OnCustomizeUpdate();
            UpdateWidgetVisibility(false);

            // The target widget is passed to TryHideMockWidget.
            TryHideMockWidget(targetWidget.Root);
        }

        private void ToggleIntervalSkipWidget()
        {
            // Used by the skip-toggle button and the SkipWorkoutSegment input; each call flips the
            // skip widget's visibility.
            segmentSkipWidget.ToggleVisibility();
        }
    }
}
