/*
 * Shows an overlay screen for editing the settings of a ride before it starts. LoadViews finds
 * each element by name and binds every button and toggle to a method on
 * RideSettingsScreenController. That controller holds the settings. Refresh copies them into
 * labels, toggles, button states and section visibility. Until Refresh first runs, the screen
 * shows a loading spinner in place of the scroll view. Set hands the route data to the controller
 * and names the analytics view after the route id. Keyboard or gamepad navigation and a gradient
 * that reacts to scrolling complete the layout handling.
 */
using System.Linq;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Settings;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Route.RideSettings;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using PeldaRia.Analytics.Common;
using PeldaRia.Analytics.Model;
using PeldaRia.Utils.Formatters;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.RideSettings
{
    public class RideSettingsScreen : UitkScreen, IScaling<DashboardScaling>
    {
        public override string AnalyticName => "ride-settings";
        protected override bool ApplySafeRightOffset => true;
        
        private VisualElement backdrop;
        private Button closeButton;
        private Button helpButton;
        private Button startRideButton;
        private Button resetButton;
        private LoadingSpinner loadingSpinner;
        private ScrollView scrollView;
        private VisualElement bottomGradient;
        
        private VisualElement pacePartnersSection;
        private Label pacePartnersValueLabel;
        private Button manageRidePartnersButton;
        private VisualElement ridePartnersNewIndicator;
        
        private VisualElement ghostRidersSection;
        private Label ghostRidersValueLabel;
        private Button increaseGhostRidersButton;
        private Button decreaseGhostRidersButton;
        
        private Label realityLevelValueLabel;
        private Button increaseRealityLevelButton;
        private Button decreaseRealityLevelButton;
        private VisualElement realityLevelWarning;
        
        private VisualElement draftingSection;
        private Toggle draftingToggle;
        
        private VisualElement routeSegmentsSection;
        private Toggle autoPauseToggle;
        private Toggle routeSegmentsToggle;
        private Toggle warmupCooldownToggle;
        private VisualElement personalRecordSection;
        private Label personalRecordValueLabel;
        private Toggle personalRecordToggle;

        /// <summary>
        /// LoadViews binds method groups of this controller to the buttons, so CreateController
        /// must have assigned it before LoadViews runs.
        /// </summary>
        private RideSettingsScreenController controller;
        private IUserSettingsManager userSettingsManager;

        
        protected override UitkScreenController CreateController()
        {
            // The controller is added as a component on this screen's own GameObject. The field
            // keeps the reference so Refresh and the click handlers can reach it.
            return controller = gameObject
                .AddComponent<RideSettingsScreenController>();
        }

        protected override void Awake()
        {
            base.Awake();
            IsOverlayScreen = true;
            // Fetched through the IoC container. Only Refresh uses it, to read a remote flag.
            userSettingsManager =
                Caliburn.Micro.IoC.Get<IUserSettingsManager>();
        }

        public override void OnEscape()
        {
            // Escape closes the screen only when it is topmost, so an escape aimed at a screen
            // stacked above does not close this one as well.
            if(!IsOnTop)
            {
                return;
            }
            
            Close();
        }

        public void Refresh()
        {
            // Reverses the loading state that LoadViews sets up, swapping the spinner for the
            // settings list.
            loadingSpinner.SetDisplay(false);
            scrollView.SetDisplay(true);
            pacePartnersValueLabel.text = controller.RideSettings.PartnersCount.ToString();
            
            var isVideo = controller.RideSettings.IsVideoRoute;
            var isAr = controller.RideSettings.IsArRoute;
            // Drafting and ghost riders need a route that is both AR and video. Route segments
            // need only video, and pace partners need only AR. For example, a video route without
            // AR shows route segments but hides the other three sections.
            draftingSection.SetDisplay(isAr && isVideo);
            ghostRidersSection.SetDisplay(isAr && isVideo);
            routeSegmentsSection.SetDisplay(isVideo);
            pacePartnersSection.SetDisplay(isAr);

            // Drafting and ghost rider values are written only while their sections are visible.
            if(isAr && isVideo)
            {
                draftingToggle.SetValueWithoutNotify(controller.RideSettings.DraftingEnabled);
                ghostRidersValueLabel.text = controller.RideSettings.GhostRidersCount.ToString();
                // At the lowest or highest count the matching minus or plus button is
                // soft-disabled rather than hidden.
                decreaseGhostRidersButton.SetSoftEnabled(!controller.RideSettings.IsLowestGhostRidersCount);
                increaseGhostRidersButton.SetSoftEnabled(!controller.RideSettings.IsHighestGhostRidersCount);
            }
            
            // RealityLevel is treated as a fraction, so 0.5 is shown as "50%".
            realityLevelValueLabel.text = $"{controller.RideSettings.RealityLevel * 100f}%";
            realityLevelWarning.SetDisplay(controller.ShouldShowRealityLevelWarning);
            decreaseRealityLevelButton.SetSoftEnabled(!controller.RideSettings.IsLowestRealityLevel);
            increaseRealityLevelButton.SetSoftEnabled(!controller.RideSettings.IsHighestRealityLevel);
            
            // SetValueWithoutNotify keeps Refresh from firing the Toggled callbacks, which would
            // otherwise send each shown value back into the controller as a user change.
            autoPauseToggle.SetValueWithoutNotify(controller.RideSettings.AutopauseEnabled);
            routeSegmentsToggle.SetValueWithoutNotify(controller.RideSettings.RouteSegmentsEnabled);
            warmupCooldownToggle.SetValueWithoutNotify(controller.RideSettings.WarmupCooldownEnabled);

            // A zero personal record hides the section even on a video route, and any positive
            // record on a non-video route is hidden too.
            var showPersonalRecord = controller.RideSettings.PersonalRecord.TotalSeconds > 0 && isVideo;
            personalRecordSection.SetDisplay(showPersonalRecord);
            if(showPersonalRecord)
            {
                personalRecordValueLabel.text = TimeFormatter.Format(controller.RideSettings.PersonalRecord.TotalSeconds);
                personalRecordToggle.SetValueWithoutNotify(controller.RideSettings.PersonalRecordComparisonEnabled);
            }

            var isPacePartnersDiscovered = userSettingsManager.GetRemoteSettings().IsFlagTrue("pace-partners-discovered");
            // The "new" badge on pace partners stays visible until the remote flag is set to true.
            ridePartnersNewIndicator.SetDisplay(!isPacePartnersDiscovered);
        }
        
        protected override void LoadViews()
        {
            base.LoadViews();
            
            backdrop = root.AssertQ("Backdrop");
            // Clicking the backdrop outside the panel closes the screen, just like the close
            // button.
            backdrop.Clicked(Close);
            
            closeButton = root.AssertQ<Button>("CloseButton");
            closeButton.Clicked(Close, "closebutton");
            
            helpButton = root.AssertQ<Button>("HelpButton");
            helpButton.Clicked(() => controller.ShowHelpScreen(), "helpbutton");
            
            bottomGradient = root.AssertQ<VisualElement>("Gradient");
            
            scrollView = root.AssertQ<ScrollView>("ScrollView");
            // The screen opens in its loading state, and Refresh reverses it.
            scrollView.SetDisplay(false);
            loadingSpinner = root.AssertQ<LoadingSpinner>("LoadingSpinner");
            loadingSpinner.SetDisplay(true);
            
            // Each section reuses child names such as "Value", "PlusButton" and "MinusButton".
            // Queries are therefore scoped to the section element so each one finds that section's
            // own child.
            ghostRidersSection = scrollView.AssertQ("GhostRiders");
            ghostRidersValueLabel = ghostRidersSection.AssertQ<Label>("Value");
            increaseGhostRidersButton = ghostRidersSection.AssertQ<Button>("PlusButton");
            increaseGhostRidersButton.Clicked(controller.IncreaseGhostRidersCount, "ghost-riders/increase");
            decreaseGhostRidersButton = ghostRidersSection.AssertQ<Button>("MinusButton");
            decreaseGhostRidersButton.Clicked(controller.DecreaseGhostRidersCount, "ghost-riders/decrease");
            
            pacePartnersSection = scrollView.AssertQ("PacePartners");
            pacePartnersValueLabel = pacePartnersSection.AssertQ<Label>("Value");
            ridePartnersNewIndicator = pacePartnersSection.AssertQ<VisualElement>("NewIndicator");
            manageRidePartnersButton = pacePartnersSection.AssertQ<Button>("ManageButton");
            manageRidePartnersButton.Clicked(controller.ShowRidePartnersScreen, "ride-partners/pre-ride-management");
            
            var realityLevelSection = scrollView.AssertQ("RealityLevel");
            realityLevelValueLabel = realityLevelSection.AssertQ<Label>("Value");
            increaseRealityLevelButton = realityLevelSection.AssertQ<Button>("PlusButton");
            increaseRealityLevelButton.Clicked(controller.IncreaseRealityLevel, "reality-level/increase");
            decreaseRealityLevelButton = realityLevelSection.AssertQ<Button>("MinusButton");
            decreaseRealityLevelButton.Clicked(controller.DecreaseRealityLevel, "reality-level/decrease");
            realityLevelWarning = scrollView.AssertQ("RealityLevelWarning");
            
            draftingSection = scrollView.AssertQ("Drafting");
            draftingToggle = draftingSection.AssertQ<Toggle>("Toggle");
            draftingToggle.Toggled(value => controller.ToggleDrafting(value), "drafting");
            
            routeSegmentsSection = scrollView.AssertQ("RouteSegments");
            // Autopause and warm-up/cool-down keep no section field because Refresh never hides
            // them.
            autoPauseToggle = scrollView.AssertQ("Autopause").AssertQ<Toggle>("Toggle");
            autoPauseToggle.Toggled(value => controller.ToggleAutopause(value), "auto-pause");
            routeSegmentsToggle = routeSegmentsSection.AssertQ<Toggle>("Toggle");
            routeSegmentsToggle.Toggled(value => controller.ToggleRouteSegments(value), "route-segments");
            warmupCooldownToggle = scrollView.AssertQ("WarmupCooldown").AssertQ<Toggle>("Toggle");
            warmupCooldownToggle.Toggled(value => controller.ToggleWarmupCooldown(value), "warmup-cooldown");
            personalRecordSection = scrollView.AssertQ("PersonalRecord");
            personalRecordValueLabel = personalRecordSection.AssertQ<Label>("Value");
            personalRecordToggle = personalRecordSection.AssertQ<Toggle>("Toggle");
            personalRecordToggle.Toggled(value => controller.TogglePersonalRecordComparison(value), "personal-record");
            
            // The gradient is rechecked both on scrolling and on layout changes, since showing or
            // hiding sections in Refresh changes the content height without any scroll event.
            scrollView.verticalScroller.valueChanged += _ => OnScroll();
            scrollView.RegisterCallback<GeometryChangedEvent>(_ => OnScroll());
            
            startRideButton = root.AssertQ<Button>("StartButton");
            startRideButton.Clicked(controller.StartRide, "ridebutton");
            resetButton = root.AssertQ<Button>("ResetButton");
            resetButton.Clicked(controller.Reset, "resetbutton");
        }
        
        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            base.SetUpNavigation(navigation);
            navigation.Default = closeButton;

            // Collects every focusable descendant of the screen, not just the buttons and toggles
            // kept in fields.
            var controls = root
                .Query()
                .Where(x => x.focusable)
                .ToList();
            
            foreach(var control in controls)
            {
                // Every focusable control first gets root as its target in all four directions.
                // The links below then override those targets for the top row.
                control.Navigation(navigation)
                    .Left(root)
                    .Right(root)
                    .Up(root)
                    .Down(root);
            }
            
            // top row
            closeButton.Navigation(navigation)
                .Left(helpButton);
            
            // Down from the help button goes to the pace partners manage button. That button sits
            // in a section Refresh hides on non-AR routes.
            helpButton.Navigation(navigation)
                .Right(closeButton)
                .Down(manageRidePartnersButton);
        }

        public void Set(RouteButtonsViewModel data, bool asLongTermChallenge = false)
        {
            // The long-term-challenge flag is forwarded to the controller without being used here.
            controller.Set(data, asLongTermChallenge);
            // The analytics view name combines the screen name and route id, for example
            // "ride-settings/42" for a route whose id is 42.
            ScreenAnalytics = new BasicAddressableViewAnalyticsData($"{AnalyticName}/{data.Id}", AnalyticsComponentType.Unknown);
        }
        
        private void OnScroll()
        {
            // Remaining scroll distance is content height minus viewport height minus scroll
            // offset. A value under one pixel counts as the bottom. For example, 1200 − 800 −
            // 399.5 = 0.5, which is at the bottom. Content shorter than the viewport gives a
            // negative value, so it also counts as the bottom.
            var atBottom = scrollView.contentContainer.layout.height - scrollView.contentRect.height - scrollView.scrollOffset.y < 1;
            // The gradient gets the "top-separator" class only while the list is scrolled to the
            // bottom, and loses it otherwise.
            bottomGradient.EnableInClassList("top-separator", atBottom);
        }
    }
}
