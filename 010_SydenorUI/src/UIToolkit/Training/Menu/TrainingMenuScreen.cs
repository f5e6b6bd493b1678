/*
 * Drives an overlay menu shown during training, switching between a running layout and a paused
 * layout. LoadViews resolves every element, hides all four paused-info panels and lays out the
 * running state. Init then takes a context of per-item callbacks, Display flags and Enable checks,
 * and wires the buttons to it. SetPauseData only stores a view model, and SetPaused(true) later
 * uses its runtime type to fill and show one matching panel, so the data must be set before
 * pausing. UpdateDisplay rebuilds visibility and enabled state from the paused flag and the
 * context, both after each state change and from Update at most about once a second.
 */
using Sydenor.Backend.Training.Menu.Model;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Training.Pause;
using PeldaRia.Utils.Clocks;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.Menu
{
    public class TrainingMenuScreen : UitkScreen, IScaling<DashboardScaling>
    {
        [SerializeField] private VisualTreeAsset zoneColumnTemplate;

        /// <summary>
        /// Starts as a default instance so that UpdateDisplay, which LoadViews also calls, has a
        /// context to read even before Init replaces it.
        /// </summary>
        private TrainingMenuScreenContext context = new TrainingMenuScreenContext();

        private VisualElement closeOverlay;
        private RoutePausedInfo routePausedInfo;
        private WorkoutPausedInfo workoutPausedInfo;
        private PowerControlWorkoutPausedInfo powerControlWorkoutPausedInfo;
        private SlopeControlWorkoutPausedInfo slopeControlWorkoutPausedInfo;
        private Button closeButton;

        private Button pauseButton;
        private Button resumeButton;
        private Button endButton;

        private Button sensorsButton;
        private Button settingsButton;
        private Button customizeButton;
        private Button editPacePartnersButton;
        private Button hideInterfaceButton;
        private Button findRiderButton;
        private Button followFirstRiderButton;
        private Button detailedStatsButton;
        private Button focusModeButton;
        private Button mapViewKeepNorthUpButton;
        private Button workoutTutorialButton;

        private TrainingPausedStatsViewModel viewModel;

        /// <summary>
        /// Changed only by SetPaused; it blocks closing through Escape and through the overlay, and
        /// selects the layout in UpdateDisplay.
        /// </summary>
        private bool paused;

        public override string AnalyticName => "training-menu";
        protected override bool ApplySafeLeftOffset => true;
        protected override bool ApplySafeRightOffset => true;

        /// <summary>
        /// Clock time of the last refresh made by Update, used to throttle those refreshes.
        /// </summary>
        private TimeSpan lastUpdate = TimeSpan.Zero;

        protected override void Awake()
        {
            base.Awake();
            IsOverlayScreen = true;
        }

        protected override void LoadViews()
        {
            base.LoadViews();

            var leftPanel = root.AssertQ("LeftPanel");
            closeOverlay = leftPanel.AssertQ("CloseOverlay");

            // Each paused-info wrapper owns its own sub-element; all start hidden below and only
            // SetPaused shows one.
            routePausedInfo = new RoutePausedInfo(root.AssertQ("RoutePausedInfo"));
            workoutPausedInfo = new WorkoutPausedInfo(root.AssertQ("WorkoutPausedInfo"));
            powerControlWorkoutPausedInfo = new PowerControlWorkoutPausedInfo(root.AssertQ("PowerControlWorkoutPausedInfo"));
            slopeControlWorkoutPausedInfo = new SlopeControlWorkoutPausedInfo(root.AssertQ("SlopeControlWorkoutPausedInfo"));

            closeButton = root.AssertQ<Button>("CloseButton");
            pauseButton = root.AssertQ<Button>("PauseButton");
            resumeButton = root.AssertQ<Button>("ResumeButton");
            endButton = root.AssertQ<Button>("EndButton");

            closeButton.Clicked(Close);

            var menuPanel = root.AssertQ("MenuPanel");
            var menuItems = menuPanel.AssertQ("Items");

            // Initial assignment
            customizeButton = menuItems.AssertQ<Button>("Customize");
            editPacePartnersButton = menuItems.AssertQ<Button>("EditPacePartners");
            sensorsButton = menuItems.AssertQ<Button>("Sensors");
            settingsButton = menuItems.AssertQ<Button>("Settings");
            findRiderButton = menuItems.AssertQ<Button>("Riders");
            hideInterfaceButton = menuItems.AssertQ<Button>("HideInterface");
            followFirstRiderButton = menuItems.AssertQ<Button>("FollowFirstRider");
            detailedStatsButton = menuItems.AssertQ<Button>("DetailedStats");
            focusModeButton = menuItems.AssertQ<Button>("FocusMode");
            mapViewKeepNorthUpButton = menuItems.AssertQ<Button>("KeepNorth");
            workoutTutorialButton = menuItems.AssertQ<Button>("WorkoutTutorial");

            // Clicking the overlay beside the left panel closes the menu, except while paused.
            closeOverlay.AddManipulator(new Clickable(CloseIfNotPaused));

            routePausedInfo.SetDisplay(false);
            workoutPausedInfo.SetDisplay(false);
            powerControlWorkoutPausedInfo.SetDisplay(false);
            slopeControlWorkoutPausedInfo.SetDisplay(false);
            closeOverlay.SetDisplay(true);

            // With paused still false, this lays out the running state using whatever context is
            // present at this point.
            UpdateDisplay();
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            // Pause, resume, end and close are chained in that order as the default focus
            // candidates; which of them are visible depends on the paused state.
            navigation.Default = pauseButton.Or(resumeButton).Or(endButton).Or(closeButton);

            var menuButtons = root.AssertQ("MenuPanel")
                .Query<Button>()
                .ToList();
            // One shared array serves as both the Up and the Down target set for every button in
            // the menu panel.
            var menuButtonsVE = menuButtons.Cast<VisualElement>().ToArray();

            menuButtons.ForEach(x =>
            {
                x.Navigation(navigation)
                    .Up(menuButtonsVE)
                    .Down(menuButtonsVE);
            });

            // Left, right and up keep focus on the close button itself, while down moves into the
            // menu buttons.
            closeButton.Navigation(navigation)
                .Left(closeButton)
                .Right(closeButton)
                .Up(closeButton)
                .Down(menuButtonsVE);
        }

        /// <summary>
        /// Pause, resume and end go through private wrappers that read the current context when
        /// clicked, whereas the menu items receive the OnClick delegates as they are at this
        /// moment.
        /// </summary>
        public void Init(TrainingMenuScreenContext contextsToSet)
        {
            context = contextsToSet;

            this.pauseButton.Clicked(Pause);
            this.resumeButton.Clicked(Resume);
            this.endButton.Clicked(End);

            // An OverrideText replaces the label and a null one keeps the current text; either way
            // the result is uppercased, so an override of "finish" shows as "FINISH".
            pauseButton.text = (context.PauseButton.OverrideText ?? pauseButton.text).ToUpper();
            resumeButton.text = (context.ResumeButton.OverrideText ?? resumeButton.text).ToUpper();
            endButton.text = (context.EndButton.OverrideText ?? endButton.text).ToUpper();

            customizeButton.Clicked(context.CustomizeButton.OnClick, analyticsName: "customize");
            editPacePartnersButton.Clicked(context.EditPacePartners.OnClick, analyticsName: "edit-pace-partners");
            sensorsButton.Clicked(context.SensorsButton.OnClick, analyticsName: "sensors");
            settingsButton.Clicked(context.SettingsButton.OnClick, analyticsName: "settings");
            findRiderButton.Clicked(context.FindRiderButton.OnClick, analyticsName: "find-rider");
            workoutTutorialButton.Clicked(context.WorkoutTutorialButton.OnClick, analyticsName: "workout-tutorial");

            // Toggles whose Display flag is false are left unwired, because
            // SetToggleButtonHandling returns early for them.
            SetToggleButtonHandling(hideInterfaceButton, context.HideInterfaceToggle, analyticsName: "hide-interface");
            SetToggleButtonHandling(detailedStatsButton, context.DetailedStatsToggle, analyticsName: "detail-stats");
            SetToggleButtonHandling(followFirstRiderButton, context.FollowFirstRiderToggle, analyticsName: "follow-first-rider");
            SetToggleButtonHandling(focusModeButton, context.FocusModeToggle, analyticsName: "focus-mode");
            SetToggleButtonHandling(mapViewKeepNorthUpButton, context.MapViewKeepNorthUpToggle, analyticsName: "map-keep-north-up");

            UpdateDisplay();
        }

        /// <summary>
        /// Throttles refreshes so Enable and ShowNewIndicator callbacks are re-evaluated about once
        /// a second: with lastUpdate at 10.0 s, a frame at 10.4 s returns early, while one at 11.0
        /// s refreshes and stores 11.0 s.
        /// </summary>
        protected override void Update()
        {
            if (Clock.SecondsSince(lastUpdate) < 1)
            {
                return;
            }
            UpdateDisplay();
            lastUpdate = Clock.Now;
        }

        /// <summary>
        /// Only stores the model; nothing is shown until SetPaused(true) picks a panel for it.
        /// </summary>
        public void SetPauseData(TrainingPausedStatsViewModel viewModelToSet)
        {
            viewModel = viewModelToSet;
        }

        /// <summary>
        /// Follows the same rule as the overlay, so Escape cannot dismiss the menu while paused.
        /// </summary>
        public override void OnEscape()
        {
            // Do nothing while paused
            if (!paused)
            {
                Close();
            }
        }

        public void SetHideInterfaceToggle(bool val)
        {
            // SetValueWithoutNotify updates the checkbox without raising its change event, so
            // syncing from outside does not call the context's SetValue back.
            hideInterfaceButton.AssertQ<Toggle>().SetValueWithoutNotify(val);
        }

        /// <summary>
        /// The switch matches the stored view model's runtime type; a null model or one of another
        /// type matches no case, leaving every panel hidden.
        /// </summary>
        public void SetPaused(bool isPaused)
        {
            paused = isPaused;

            closeOverlay.SetDisplay(!isPaused);
            if (paused)
            {
                switch (viewModel)
                {
                    case RouteTrainingPausedStatsViewModel route:
                        routePausedInfo.SetData(route);

                        routePausedInfo.SetDisplay(true);
                        break;
                    case WorkoutTrainingPausedStatsViewModel workout:
                        workoutPausedInfo.SetData(workout);

                        workoutPausedInfo.SetDisplay(true);
                        break;
                    case PowerControlWorkoutTrainingPausedStatsViewModel powerControl:
                        powerControlWorkoutPausedInfo.SetData(powerControl);

                        powerControlWorkoutPausedInfo.SetDisplay(true);
                        break;
                    case SlopeControlWorkoutTrainingPausedStatsViewModel slopeControl:
                        slopeControlWorkoutPausedInfo.SetData(slopeControl);

                        slopeControlWorkoutPausedInfo.SetDisplay(true);
                        break;
                }
            }
            // When unpausing, UpdateDisplay is what hides the paused panels again and restores the
            // running buttons.
            UpdateDisplay();
        }

        public void CloseIfNotPaused()
        {
            if (!paused)
            {
                Close();
            }
        }

        private void Pause()
        {
            context.PauseButton.OnClick?.Invoke();
        }

        private void Resume()
        {
            context.ResumeButton.OnClick?.Invoke();
        }

        /// <summary>
        /// The menu is closed before the end callback runs.
        /// </summary>
        private void End()
        {
            Close();
            context.EndButton.OnClick?.Invoke();
        }

        /// <summary>
        /// Makes the whole button behave as the toggle: child picking is switched off and the
        /// toggle input made unfocusable, so clicks and focus land on the button. A click flips the
        /// value by hand without notifying and then passes the new value to SetValue. The analytics
        /// name is built from the toggle's value at the moment it is requested, for example
        /// "focus-mode/toggle/True" while the toggle reads false.
        /// </summary>
        private void SetToggleButtonHandling(Button button, TrainingMenuScreenContextToggleButton newContext, string analyticsName = null)
        {
            if (!newContext.Display)
            {
                return;
            }

            button.DeactivateChildrenPicking();
            button.Q(null, Toggle.inputUssClassName).focusable = false;
            var toggle = button.AssertQ<Toggle>();

            // Takes the initial state from GetValue when one is supplied, otherwise keeps the
            // toggle's current value.
            toggle.SetValueWithoutNotify(newContext.GetValue?.Invoke() ?? toggle.value);
            button.Clicked(() =>
            {
                var newValue = !toggle.value;
                toggle.SetValueWithoutNotify(newValue);
                newContext.SetValue?.Invoke(newValue);
            }, analyticsNameFunc: analyticsName == null ? null : new Func<string>(() => $"{analyticsName}/toggle/{!toggle.value}"));
        }

        private void UpdateDisplay()
        {
            closeButton.visible = !paused;
            closeOverlay.SetDisplay(!paused);

            // Paused shows resume and end, adds the dialog background class and hides the close
            // button. Running reverses all of this and also hides every paused panel.
            if (paused)
            {
                pauseButton.SetDisplay(false);
                resumeButton.SetDisplay(true);
                endButton.SetDisplay(true);

                root.AddToClassList("background-overlay-dialog");
            }
            else
            {
                root.RemoveFromClassList("background-overlay-dialog");
                routePausedInfo.SetDisplay(false);
                workoutPausedInfo.SetDisplay(false);
                powerControlWorkoutPausedInfo.SetDisplay(false);
                slopeControlWorkoutPausedInfo.SetDisplay(false);
                pauseButton.SetDisplay(true);
                resumeButton.SetDisplay(false);
                endButton.SetDisplay(false);
            }

            settingsButton.SetDisplay(context.SettingsButton.Display);
            findRiderButton.SetDisplay(context.FindRiderButton.Display);
            detailedStatsButton.SetDisplay(context.DetailedStatsToggle.Display);
            followFirstRiderButton.SetDisplay(context.FollowFirstRiderToggle.Display);
            sensorsButton.SetDisplay(context.SensorsButton.Display);
            customizeButton.SetDisplay(context.CustomizeButton.Display);
            editPacePartnersButton.SetDisplay(context.EditPacePartners.Display);
            // The new-indicator badge appears only when ShowNewIndicator exists and returns true;
            // without a callback it stays hidden.
            editPacePartnersButton.AssertQ("NewIndicator").SetDisplay(context.EditPacePartners.ShowNewIndicator?.Invoke() ?? false);
            hideInterfaceButton.SetDisplay(context.HideInterfaceToggle.Display);
            focusModeButton.SetDisplay(context.FocusModeToggle.Display);
            mapViewKeepNorthUpButton.SetDisplay(context.MapViewKeepNorthUpToggle.Display);
            workoutTutorialButton.SetDisplay(context.WorkoutTutorialButton.Display);

            // A missing Enable callback counts as enabled; SetSoftEnabled is used here instead of
            // hiding.
            settingsButton.SetSoftEnabled(context.SettingsButton.Enable?.Invoke() ?? true);
            findRiderButton.SetSoftEnabled(context.FindRiderButton.Enable?.Invoke() ?? true);
            detailedStatsButton.SetSoftEnabled(context.DetailedStatsToggle.Enable?.Invoke() ?? true);
            followFirstRiderButton.SetSoftEnabled(context.FollowFirstRiderToggle.Enable?.Invoke() ?? true);
            sensorsButton.SetSoftEnabled(context.SensorsButton.Enable?.Invoke() ?? true);
            customizeButton.SetSoftEnabled(context.CustomizeButton.Enable?.Invoke() ?? true);
            editPacePartnersButton.SetSoftEnabled(context.EditPacePartners.Enable?.Invoke() ?? true);
            hideInterfaceButton.SetSoftEnabled(context.HideInterfaceToggle.Enable?.Invoke() ?? true);
            focusModeButton.SetSoftEnabled(context.FocusModeToggle.Enable?.Invoke() ?? true);
            mapViewKeepNorthUpButton.SetSoftEnabled(context.MapViewKeepNorthUpToggle.Enable?.Invoke() ?? true);

            // Applied after the paused branch so it takes precedence: with PauseButton.Display
            // false, only the end button shows, whether paused or not.
            if (!context.PauseButton.Display)
            {
                pauseButton.SetDisplay(false);
                resumeButton.SetDisplay(false);
                endButton.SetDisplay(true);
            }

            // Runs last, after all visibility changes for this pass are applied.
            RefreshOrFocusDefault();
        }
    }
}
