/*
 * Runs the ride screen for power-control and slope-control workouts on top of TrainingScreen.
 * LoadViews builds the widgets from the UI tree and wires their buttons to the controller. Init
 * then hands the widgets their backend managers, subscribes the workout actions to InputController
 * input events and sets the analytics name. Close removes those input subscriptions again.
 * CreateController picks one of two controller components from a feature flag, and that choice
 * also decides what the menu's Resume button does. Customization opens a second copy of this
 * screen in mock mode, removes its controller, and gives a filtered widget list to a
 * CustomizationScreen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Activity.Model;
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
using Sydenor.Backend.Training.Workout.ControlWorkout;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Device.Cycling;
using Sydenor.UI.ReverseTrial;
using Sydenor.UI.Training;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Training.Career;
using Sydenor.UI.UIToolkit.Training.CountDown;
using Sydenor.UI.UIToolkit.Training.Customization;
using Sydenor.UI.UIToolkit.Training.FreeTier;
using Sydenor.UI.UIToolkit.Training.Kudos;
using Sydenor.UI.UIToolkit.Training.Main;
using Sydenor.UI.UIToolkit.Training.Menu;
using Sydenor.UI.UIToolkit.Training.Pause;
using Sydenor.UI.UIToolkit.Training.RideAlert;
using Sydenor.UI.UIToolkit.Training.RideChat;
using Sydenor.UI.UIToolkit.Training.Shifting;
using Sydenor.UI.UIToolkit.Training.Time;
using Sydenor.UI.UIToolkit.Training.Tutorial;
using Sydenor.UI.UIToolkit.Training.WorkoutAdjustment;
using Sydenor.UI.UIToolkit.Training.WorkoutProgress;
using Sydenor.UI.Workout.Training.ControlWorkout;
using PeldaRia.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training
{
    public class ControlWorkoutTrainingScreen : TrainingScreen
    {
        /// <summary>
        /// Serialized indicator settings that LoadViews passes into the MainWidget constructor.
        /// </summary>
        [SerializeField] private MainWidgetIndicators mainWidgetIndicators;

        private Button menuButton;

        private TimeWidget timeWidget;
        private MainWidget mainWidget;
        private PowerControlWorkoutAdjustWidget powerControlAdjustWidget;
        private SlopeControlWorkoutAdjustWidget slopeControlAdjustWidget;
        private SlopeControlWorkoutProgressWidget slopeControlProgressWidget;
        private CareerWidget careerWidget;
        private CountDownWidget countDownWidget;
        private RideAlertWidget rideAlert;
        private FreeTierWidget freeTierWidget;
        private PauseButtonWidget pauseButtonWidget;
        private ShiftingWidget shiftingWidget;
        private ShiftingControlWidget shiftingControlWidget;
        private KudosSimpleButtonWidget kudosButton;

        private RideChatButtonWidget rideChatButtonWidget;
        private RideChatWidget rideChatWidget;
        private RideChatController rideChatController;
        /// <summary>
        /// Set only when Init subscribes the chat panel to InputController.ChatToggle, so Close
        /// unsubscribes only what was actually added.
        /// </summary>
        private bool chatToggleSubscribed;
        
        /// <summary>
        /// Placeholder until Init replaces it with a name chosen from the workout type.
        /// </summary>
        private string screenAnalyticsName = "ControlWorkoutTrainingScreen";
        public override string AnalyticName => screenAnalyticsName;

        private IControlWorkoutTrainingScreenController Controller { get; set; }
        /// <summary>
        /// Set from the feature flag in CreateController. CreateMenuScreenContext reads it to
        /// choose the Resume action.
        /// </summary>
        private bool isOrchestrated;

        #region Screen Lifecycle Callbacks

        /// <summary>
        /// Soft-disables the menu button on every frame while the countdown runs. OpenMenu checks
        /// IsSoftEnabled, so Escape and PauseRide do nothing during a countdown. The null check
        /// covers frames before LoadViews has run.
        /// </summary>
        protected override void Update()
        {
            if (menuButton == null)
                return;
            
            menuButton.SetSoftEnabled(!(countDownWidget?.IsRunning ?? false));
        }

        /// <summary>
        /// Reads Controller.RideScreenVariant and the widgets created in LoadViews, so it must run
        /// after both CreateController and LoadViews.
        /// </summary>
        public void Init(TrainingScreenSettings settings, HashSet<CareerTrainingSession> trainingSessions,
            CareerManager careerManager, ReverseTrialController reverseTrialController, DeviceSetManager deviceSetManager,
            IRideScreenCustomizationManager customizationManager, KudosManager kudosManager, IUserSettingsManager userSettingsManager, RideChatController chatController)
        {
            trainingScreenSettings = settings;
            this.rideChatController = chatController;
            
            timeWidget.Init(settings, null, null);
            mainWidget.Init(Controller.RideScreenVariant, settings.Route, null);
            careerWidget.Init(trainingSessions, careerManager);
            freeTierWidget.Init(reverseTrialController);
            shiftingWidget.Init();
            shiftingControlWidget.Init(deviceSetManager);
            pauseButtonWidget.Init(customizationManager, Controller.RideScreenVariant, true);
            slopeControlProgressWidget.Init();
            // Passes null when the settings allow multiplayer and false otherwise.
            kudosButton.Init(kudosManager, userSettingsManager, settings.CanMultiplayer() ? null : false);

            // Close removes these same delegates, so each Init needs a matching Close.
            InputController.Instance.Play += Controller.ToggleResumePlay;
            InputController.Instance.Increase += Controller.HandleIncrease;
            InputController.Instance.Decrease += Controller.HandleDecrease;

            
            // Ride chat is offered only for power-control workouts. For slope-control workouts the
            // chat button and panel are hidden and ChatToggle is never subscribed.
            var isRideChatTraining = trainingScreenSettings.ActivityTrainingType == ActivityTrainingType.PowerControlWorkout;
            if (isRideChatTraining)
            {
                rideChatButtonWidget.InitForWorkout(userSettingsManager, false);
                rideChatWidget.InitForWorkout(rideChatController, userSettingsManager);
                
                InputController.Instance.ChatToggle += rideChatWidget.OnChatToggled;
                chatToggleSubscribed = true;
            }
            
            rideChatButtonWidget.SetDisplay(isRideChatTraining);
            rideChatWidget.SetDisplay(isRideChatTraining);

            // The adjust and progress widgets start hidden here.
            powerControlAdjustWidget.SetDisplay(false);
            slopeControlAdjustWidget.SetDisplay(false);
            slopeControlProgressWidget.SetDisplay(false);

            // Maps the workout type to the analytics name, for example SlopeControlWorkout gives
            // "slope-control-workout-training". Any other type throws ArgumentOutOfRangeException
            // after the widgets and input subscriptions above are already set up.
            screenAnalyticsName = settings.ActivityTrainingType switch
            {
                ActivityTrainingType.PowerControlWorkout => "power-control-workout-training",
                ActivityTrainingType.SlopeControlWorkout => "slope-control-workout-training",
                var _ => throw new ArgumentOutOfRangeException(nameof(settings.ActivityTrainingType),
                    $"Unsupported {nameof(settings.ActivityTrainingType)}: {settings.ActivityTrainingType}")
            };
        }

        #endregion

        #region TrainingScreen

        /// <summary>
        /// The `as` casts give null for the workout type that doesn't match. A
        /// SlopeControlWorkoutTraining hands null to the power adjust widget and the real training
        /// to both slope widgets.
        /// </summary>
        public override void SetNewTraining(IRealRiderTraining<BaseRouteRider> training)
        {
            mainWidget.SetTraining(training);
            timeWidget.SetTraining(training);

            powerControlAdjustWidget.SetTraining(training as PowerControlWorkoutTraining);
            slopeControlAdjustWidget.SetTraining(training as SlopeControlWorkoutTraining);
            slopeControlProgressWidget.SetTraining(training as SlopeControlWorkoutTraining);

            UpdateWidgetVisibility(false);
        }

        public override void PauseRide()
        {
            OpenMenu();
        }

        public override void ResumeRideWithCountDown()
        {
            // Pops the menu and any other screens above this one before the countdown restarts.
            Screens.PopTo(this);
            countDownWidget.ReStart();
        }

        public void ShowShiftingControls(bool display)
        {
            shiftingControlWidget?.SetDisplay(display);
        }

        /// <summary>
        /// While the chat panel is open, Escape only closes it. A second press then opens the menu.
        /// </summary>
        public override void OnEscape()
        {
            // Close chat screen if it is opened
            if (rideChatController != null && rideChatController.IsRideChatOpen)
            {
                rideChatWidget.OnChatToggled();
                return;
            }

            OpenMenu();
        }

        #endregion

        protected override UitkScreenController CreateController()
        {
            // The flag is read through the IoC container each time a controller is created.
            isOrchestrated = Caliburn.Micro.IoC.Get<IFeatureFlagManager>().GetBool(FeatureFlag.WorkoutOrchestratedChanges);

            BaseTrainingScreenController controller = !isOrchestrated
                ? gameObject.AddComponent<ControlWorkoutTrainingScreenController>()
                : gameObject.AddComponent<OrchestratedControlWorkoutTrainingScreenController>();
            // The cast requires both controller components to implement
            // IControlWorkoutTrainingScreenController. The same instance is kept both as
            // Controller and as baseController for the base class.
            Controller = (IControlWorkoutTrainingScreenController)controller;
            baseController = controller;
            return controller;
        }

        /// <summary>
        /// A new context is built on every OpenMenu call. When not orchestrated, Resume pops back
        /// to this screen and restarts the local countdown; when orchestrated, it defers to the
        /// controller.
        /// </summary>
        private TrainingMenuScreenContext CreateMenuScreenContext()
        {
            return new TrainingMenuScreenContext
            {
                SensorsButton = new TrainingMenuScreenContextButton(display: true,
                    onClick: () => Screens.Push(CyclingPairedDevicesScreenBase.CreateScreen())),
                SettingsButton = new TrainingMenuScreenContextButton(display: true,
                    onClick: () => OpenSettingsScreen(false)),
                CustomizeButton = new TrainingMenuScreenContextButton(display: true, onClick: OpenCustomizeScreen),
                PauseButton = new TrainingMenuScreenContextButton(display: true,
                    onClick: Controller.PauseTraining)
                {
                    OverrideText = I18n.Get("RideScreenMenuPauseWorkout")
                },
                ResumeButton = new TrainingMenuScreenContextButton(display: true,
                    onClick: isOrchestrated ? Controller.ResumeTraining : ResumeRideWithCountDown)
                {
                    OverrideText = I18n.Get("RideScreenMenuResumeWorkout")
                },
                EndButton = new TrainingMenuScreenContextButton(display: true, onClick: () => Controller.EndRide(true))
                    {OverrideText = I18n.Get("RideScreenMenuEndWorkout")}
            };
        }

        /// <summary>
        /// Every AssertQ name must exist in the screen's UI tree. The event wiring below uses
        /// Controller, so CreateController must already have run.
        /// </summary>
        protected override void LoadViews()
        {
            base.LoadViews();

            menuButton = root.AssertQ<Button>("MenuButton");

            timeWidget = new TimeWidget(root.AssertQ("TimeWidget"));
            mainWidget = new MainWidget(root.AssertQ("MainWidget"), mainWidgetIndicators);
            powerControlAdjustWidget = new PowerControlWorkoutAdjustWidget(root.AssertQ("PowerControlWorkoutAdjustWidget"));
            slopeControlAdjustWidget = new SlopeControlWorkoutAdjustWidget(root.AssertQ("SlopeControlWorkoutAdjustWidget"));
            slopeControlProgressWidget = new SlopeControlWorkoutProgressWidget(root.AssertQ("SlopeControlWorkoutProgressWidget"));
            careerWidget = new CareerWidget(root.AssertQ("CareerWidget"));
            countDownWidget = new CountDownWidget(root.AssertQ("CountDownWidget"));
            rideAlert = new RideAlertWidget(root.AssertQ("RideAlertWidget"));
            freeTierWidget = new FreeTierWidget(root.AssertQ("FreeTierWidget"));
            pauseButtonWidget = new PauseButtonWidget(root.AssertQ("PauseButtonWidget"));
            shiftingWidget = new ShiftingWidget(root.AssertQ("ShiftingWidget"));
            shiftingControlWidget = new ShiftingControlWidget(root.AssertQ("ShiftingButtons"));
            kudosButton = new KudosSimpleButtonWidget(root.AssertQ("KudosWidget"));

            rideChatButtonWidget = new RideChatButtonWidget(root.AssertQ("RideChatButtonWidget"));
            rideChatWidget = new RideChatWidget(root.AssertQ("RideChatWidget"));
            
            // Hidden until StartCountDown or ResumeRideWithCountDown starts it.
            countDownWidget.SetDisplay(false);

            menuButton.Clicked(OpenMenu);
            pauseButtonWidget.OnPauseClicked += Controller.PauseTraining;
            shiftingControlWidget.SetActions(Controller.HandleIncrease, Controller.HandleDecrease);
            
            rideChatButtonWidget.OnChatButtonClicked += rideChatWidget.OnChatToggled;
            // Keeps the chat button's state in sync with the chat panel, whether the panel was
            // toggled by the button, by ChatToggle input or by Escape.
            rideChatWidget.WidgetVisibilityChanged = (visible) =>
            {
                rideChatButtonWidget.ChangeButtonState(visible);
            };

            // Starts in the inactive state. SetNewTraining later switches it to active.
            UpdateWidgetVisibility(true);
        }

        protected override void UpdateWidgetVisibility(bool inactive)
        {
            base.UpdateWidgetVisibility(inactive);

            // Hides the menu button together with the rest of the UI when the base class sets
            // uiHidden.
            menuButton.EnableInClassList("ui-hidden", uiHidden);
        }

        /// <summary>
        /// Focus starts on the menu button. Moving left or down from it reaches the visible
        /// widgets, and each visible widget gets the same target list for all four directions.
        /// </summary>
        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            navigation.Default = menuButton;

            var activeWidgets = Widgets.Where(IsWidgetVisible)
                .OfType<UitkTemplateScript>()
                .ToList();
            // The menu button is appended so that focus can return to it from any widget.
            var widgetRoots = Widgets.Where(IsWidgetVisible)
                .Select(x => x.Root)
                .Append(menuButton)
                .ToList();

            menuButton.Navigation(navigation)
                .Left(widgetRoots)
                .Down(widgetRoots);

            foreach (var w in activeWidgets)
                w.AutoNestedNavigation(navigation, widgetRoots, widgetRoots, widgetRoots, widgetRoots);
        }

        /// <summary>
        /// Reuses a menu already on the screen stack, or else creates one. Either way it is
        /// re-initialised with a fresh context, so the Resume and Pause actions match the current
        /// state.
        /// </summary>
        private void OpenMenu()
        {
            if (!menuButton.IsSoftEnabled())
                return;
            
            var menu = UIController.Instance.ScreenStack.GetScreen<TrainingMenuScreen>();
            var isInitialized = menu != null;
            if (menu == null)
                menu = UitkScreensManager.Instance.InstantiateScreen<TrainingMenuScreen>();
            
            menu.Init(CreateMenuScreenContext());
            
            // An existing menu is the pop target, which keeps it on the stack. A new menu is
            // pushed above this screen after the pop. The predicate passed to PopAbove matches
            // TutorialScreen.
            var targetScreen = isInitialized ? menu : (IScreen)this;
            Screens.PopAbove(targetScreen, (x) => x is TutorialScreen); // Hide tutorial screen if present
            
            if(!isInitialized)
                Screens.Push(menu);
            
            // The menu shows paused statistics only when the controller reports a paused ride.
            if (Controller.IsPaused)
            {
                menu.SetPauseData(Controller.GetPausedStats());
                menu.SetPaused(true);
            }
            else
            {
                menu.SetPaused(false);
            }
        }

        #region ICountDownTrainingScreen

        /// <summary>
        /// Only forwards to the countdown widget. The optional callback receives the countdown
        /// value.
        /// </summary>
        public override void StartCountDown(ITraining training, float newCountDown, Func<float, bool> onCountDownUpdateFunc = null)
        {
            countDownWidget.Start(training, newCountDown, onCountDownUpdateFunc);
        }

        public override void ShowStartTrainingDialog()
        {
            ShowDialog(new StartWorkoutDialog(Controller.StartTraining), false);
        }

        /// <summary>
        /// Checks the dialog type so that other dialogs stay open.
        /// </summary>
        public override void HideStartTrainingDialog()
        {
            if (CurrentDialog is StartWorkoutDialog)
                HideCurrentDialog();
        }

        /// <summary>
        /// Input handlers come off before base.Close. The chat widget is disposed only outside mock
        /// mode.
        /// </summary>
        public override void Close()
        {
            if (chatToggleSubscribed)
            {
                InputController.Instance.ChatToggle -= rideChatWidget.OnChatToggled;
            }

            InputController.Instance.Play -= Controller.ToggleResumePlay;
            InputController.Instance.Increase -= Controller.HandleIncrease;
            InputController.Instance.Decrease -= Controller.HandleDecrease;

            base.Close();

            if (!mockMode)
                rideChatWidget.Dispose();
        }

        #endregion

        public void ShowRideAlert(RideAlertData data)
        {
            rideAlert.PushAlert(data);
        }

        #region Customization

        /// <summary>
        /// Builds a separate mock instance of this screen for the customization editor, leaving the
        /// live screen's widgets untouched until the editor closes.
        /// </summary>
        private void OpenCustomizeScreen()
        {
            var mockedTraningScreen = UitkScreensManager.Instance.InstantiateScreen<ControlWorkoutTrainingScreen>();
            mockedTraningScreen.name += "(Customization mock)";

            Screens.Push(mockedTraningScreen);
            mockedTraningScreen.InitMockMode(Controller.RideScreenVariant); // mock mode is set in Init
            // The mock's controller is destroyed after InitMockMode, so the mock shows widgets but
            // cannot drive the training.
            DestroyImmediate(mockedTraningScreen
                .BaseController); // destroy training screen controller (after Init!)

            var allWidgets = mockedTraningScreen.Widgets
                .OfType<UitkTemplateScript>()
                .ToList();
            var isPowerControlType = trainingScreenSettings.ActivityTrainingType == ActivityTrainingType.PowerControlWorkout;
            // A power-control workout drops both slope widgets from the editable list. A
            // slope-control workout drops only the power adjust widget.
            var widgets = (isPowerControlType
                    ? allWidgets
                        .Where(w => !(w is SlopeControlWorkoutAdjustWidget || w is SlopeControlWorkoutProgressWidget))
                    : allWidgets
                        .Where(w => !(w is PowerControlWorkoutAdjustWidget)))
                .ToList();

            mockedTraningScreen.slopeControlAdjustWidget.SetDisplay(!isPowerControlType);
            mockedTraningScreen.powerControlAdjustWidget.SetDisplay(isPowerControlType);
            // Only the mock copy allows the pause button to be customised.
            mockedTraningScreen.pauseButtonWidget.AllowCustomization = true;
            mockedTraningScreen.rideChatButtonWidget.SetDisplay(isPowerControlType);

            var customizationScreen = UitkScreensManager.Instance.InstantiateScreen<CustomizationScreen>();
            customizationScreen.SetWidgets(Controller.RideScreenVariant, widgets);
            // On close the mock screen is closed, its inactive state is applied to the live
            // screen, and each ICustomizableAffected widget on the live screen reloads its
            // customisation.
            customizationScreen.OnClose = () =>
            {
                mockedTraningScreen.Close();
                UpdateWidgetVisibility(mockedTraningScreen.TrainingUiInactive);
                Widgets.OfType<ICustomizableAffected>()
                    .ToList()
                    .ForEach(w => w.OnCustomizeUpdate()); // apply updates on main screen widgets
            };
            // Refreshes the mock's layout while the user toggles widget visibility in the editor.
            customizationScreen.OnWidgetVisibilityUpdate = () =>
                mockedTraningScreen.UpdateWidgetVisibility(mockedTraningScreen.TrainingUiInactive);
            Screens.Push(customizationScreen);
        }

        /// <summary>
        /// Marks the screen as a mock, adds the background image class, hides the menu button and
        /// lets each ICustomizableMock widget fill itself with sample data for the given variant.
        /// </summary>
        private void InitMockMode(RideScreenVariant variant)
        {
            mockMode = true;

            root.AssertQ("ScreenBackground").AddToClassList("background-image");

            menuButton.SetDisplay(false);

            Widgets.OfType<ICustomizableMock>().ForEach(x => x.MockInit(variant));
            UpdateWidgetVisibility(false);
        }
        
        #endregion
    }
}
