/*
 * Shows the ride settings (pace partners, ghost riders, reality level, camera distance, hiding
 * other riders and route segments) and applies changes through the SettingsController. The
 * constructor finds the controls, and Init wires handlers and fills in values. Set, called for a
 * ride, chooses which rows to show from the TrainingScreenSettings and sets up the reality level
 * row. Reality level state is shared between realityLevelChangedMidRide,
 * openedAsLongTermChallengeStage and the button handlers, and UpdateRealityLevel turns that state
 * into the warning and changed-info rows.
 */
using System.Linq;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Training.Settings;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User.Settings;
using Sydenor.UI.UIToolkit.Common.Analytics;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;
using static Sydenor.Backend.Training.Settings.TrainingScreenSettingsExtensions;
using static Sydenor.Backend.Translation.I18n;
using static Sydenor.UI.UIToolkit.Common.Elements.Utils.VisualElementExtensions;

namespace Sydenor.UI.UIToolkit.Settings
{
    public class RideSection : SettingsSection
    {
        readonly Label pacePartnersValueLabel;
        readonly Button editPacePartnersButton;
        readonly Label ghostRidersValueLabel;
        readonly Button increaseGhostRidersButton;
        readonly Button decreaseGhostRidersButton;
        readonly Label realityLevelValueLabel;
        readonly Button changeRealityLevelButton;
        readonly VisualElement adjustRealityLevelContainer;
        readonly Button increaseRealityLevelButton;
        readonly Button decreaseRealityLevelButton;
        readonly VisualElement realityLevelWarning;
        readonly VisualElement realityLevelChangedInfo;
        readonly Button cameraDistanceButton;
        readonly Toggle hideOthersToggle;
        readonly Toggle routeSegmentsToggle;

        /// <summary>
        /// True when the reality level was changed during the current ride; UpdateRealityLevel then
        /// shows the changed-info row instead of the warning.
        /// </summary>
        bool realityLevelChangedMidRide;
        bool openedAsLongTermChallengeStage;

        /// <summary>
        /// Prefix for analytics events: dashboard-menu after Init, replaced by the activity
        /// training type name once Set runs.
        /// </summary>
        string analyticsName;

        public RideSection(VisualElement root) : base(root)
        {
            var paceRoot = Root.AssertQ("PacePartners");
            pacePartnersValueLabel = paceRoot.AssertQ<Label>("Value");
            editPacePartnersButton = paceRoot.AssertQ<Button>("ManageButton");
            // Pace partners stay hidden until Set finds a classic ride on an AR route outside
            // focus mode.
            paceRoot.SetDisplay(false);

            var ghostRoot = Root.AssertQ("GhostRiders");
            ghostRidersValueLabel = ghostRoot.AssertQ<Label>("Value");
            increaseGhostRidersButton = ghostRoot.AssertQ<Button>("PlusButton");
            decreaseGhostRidersButton = ghostRoot.AssertQ<Button>("MinusButton");

            var realityRoot = Root.AssertQ("RealityLevel");
            realityLevelValueLabel = realityRoot.AssertQ<Label>("Value");
            adjustRealityLevelContainer = realityRoot.AssertQ("AdjustButtons");
            changeRealityLevelButton = realityRoot.AssertQ<Button>("ChangeButton");
            increaseRealityLevelButton = adjustRealityLevelContainer.AssertQ<Button>("PlusButton");
            decreaseRealityLevelButton = adjustRealityLevelContainer.AssertQ<Button>("MinusButton");
            realityLevelWarning = Root.AssertQ("RealityLevelWarning");
            realityLevelChangedInfo = Root.AssertQ("RealityLevelChangedInfo");
            // Starting reality layout: adjust buttons visible, change button hidden.
            // SetRealityLevelSection can swap the two.
            adjustRealityLevelContainer.SetDisplay(true);
            changeRealityLevelButton.SetDisplay(false);

            cameraDistanceButton = Root.AssertQ<Button>("CameraDistanceButton");
            hideOthersToggle = Root.AssertQ<Toggle>("HideOthersToggle");
            routeSegmentsToggle = Root.AssertQ<Toggle>("RouteSegmentsToggle");
        }

        public override void Init(SettingsController controller)
        {
            base.Init(controller);

            analyticsName = "dashboard-menu";

            editPacePartnersButton.Clicked(
                controller.ShowRidePartnersManagementInRideScreen,
                "ride-partners/in-ride-management"
            );

            // Each ghost rider button changes the count in the controller first, then redraws the
            // row so plus or minus is soft-disabled at the limit.
            increaseGhostRidersButton.Clicked(() =>
            {
                controller.UpdateGhostRidersCount(true);
                UpdateGhostRiders();
            });
            decreaseGhostRidersButton.Clicked(() =>
            {
                controller.UpdateGhostRidersCount(false);
                UpdateGhostRiders();
            });

            // These handlers pass midRide false, so a change made through them clears
            // realityLevelChangedMidRide.
            increaseRealityLevelButton.Clicked(() => OnRealityLevelButtonClicked(true));
            decreaseRealityLevelButton.Clicked(() => OnRealityLevelButtonClicked(false));

            SetItemValues();

            cameraDistanceButton.Clicked(() => OpenCameraDistanceDropdown(cameraDistanceButton));
            hideOthersToggle.Toggled(UpdateHideNetRiders);
            routeSegmentsToggle.RegisterValueChangedCallback(evt
                => controller.UpdateRouteSegmentsEnabled(evt.newValue));
        }

        public void SetItemValues()
        {
            UpdatePacePartners();
            UpdateGhostRiders();
            UpdateRealityLevel();
            // RiderCameraDistance is cast to int and used as a position in the item list, so enum
            // values must line up with the item order; ElementAt throws for a position outside the
            // list.
            cameraDistanceButton.text = controller.GetRiderCameraDistanceItems
                .ElementAt((int)controller.UserSettingsDataRemote.RiderCameraDistance).ToUpper();
            // SetValueWithoutNotify loads the stored values without sending change events, so the
            // callbacks registered in Init are not run by the load itself.
            hideOthersToggle.SetValueWithoutNotify(controller.UserSettingsDataLocal.HideNetRiders);
            routeSegmentsToggle.SetValueWithoutNotify(controller.UserSettingsDataRemote.RouteSegmentsEnabled);
        }

        protected override void InitOnHoverHints()
        {
            OnItemHover(Root.AssertQ("GhostRiders"), SettingsType.GhostRiders);
            OnItemHover(Root.AssertQ("RealityLevel"), SettingsType.RealityLevel);
            OnItemHover(Root.AssertQ("CameraDistance"), SettingsType.CameraDistance);
            OnItemHover(Root.AssertQ("HideOthers"), SettingsType.HideOthers);
            OnItemHover(Root.AssertQ("RouteSegments"), SettingsType.RouteSegments);
        }

        public void Set(TrainingScreenSettings settings, bool realityLevelModified)
        {
            // From here on, analytics events use the training type name instead of dashboard-menu.
            analyticsName = settings.ActivityTrainingType.ToString();

            controller.SetRoute(settings.Route);

            // Row visibility by ride type: on a classic ride on an AR route outside focus mode,
            // pace partners, ghost riders, reality level and camera distance show, while route
            // segments stay hidden because they need a video route. In focus mode, reality level
            // is the only one of these rows left.
            Root.AssertQ("PacePartners").SetDisplay(settings.IsClassicRide() && !settings.FocusMode && settings.IsArRoute);
            Root.AssertQ("GhostRiders").SetDisplay(settings.IsClassicRide() && settings.IsArRoute && !settings.FocusMode);
            Root.AssertQ("HideOthers").SetDisplay(settings.CanMultiplayer() && !settings.IsCompetitiveMode() && !settings.FocusMode);
            Root.AssertQ("RouteSegments").SetDisplay((settings.IsClassicRide() || settings.IsRace()) && settings.IsVideoRoute && !settings.FocusMode);
            Root.AssertQ("RealityLevel").SetDisplay(settings.IsClassicRide());
            Root.AssertQ("CameraDistance").SetDisplay(settings.IsArRoute && !settings.FocusMode);

            openedAsLongTermChallengeStage = settings.AsLongTermChallengeStage;
            // Only classic rides show the reality row, so only they set up its buttons and
            // handlers.
            if (settings.IsClassicRide())
                SetRealityLevelSection(realityLevelModified);
        }

        void SetRealityLevelSection(bool realityLevelModified)
        {
            realityLevelChangedMidRide = realityLevelModified;

            // If the level was already changed this ride, outside a long-term challenge stage, the
            // row opens straight on the adjust buttons with the changed-info row. Otherwise the
            // user must press the change button first.
            if (realityLevelModified && !openedAsLongTermChallengeStage)
            {
                changeRealityLevelButton.SetDisplay(false);
                adjustRealityLevelContainer.SetDisplay(true);
                realityLevelWarning.SetDisplay(false);
                realityLevelChangedInfo.SetDisplay(true);
            }
            else
            {
                adjustRealityLevelContainer.SetDisplay(false);
                changeRealityLevelButton.SetDisplay(true);
                // Pressing change swaps in the adjust buttons and, outside a long-term challenge
                // stage, shows the warning. It then asks for navigation to be rebuilt because the
                // focusable buttons changed.
                changeRealityLevelButton.Clicked(() =>
                {
                    changeRealityLevelButton.SetDisplay(false);
                    adjustRealityLevelContainer.SetDisplay(true);
                    if (!openedAsLongTermChallengeStage)
                        realityLevelWarning.SetDisplay(true);
                    UpdateNavigation?.Invoke();
                });
            }

            // These handlers mark later changes as made mid-ride; Clicked replaces the ones from
            // Init, so one click changes the level once.
            increaseRealityLevelButton.Clicked(() => OnRealityLevelButtonClicked(true, true));
            decreaseRealityLevelButton.Clicked(() => OnRealityLevelButtonClicked(false, true));

            UpdateRealityLevel();
        }

        void OnRealityLevelButtonClicked(bool increase, bool midRide = false)
        {
            // The controller changes the stored level first, so UpdateRealityLevel redraws from
            // the new value.
            controller.UpdateRealityLevel(increase);
            realityLevelChangedMidRide = midRide;
            UpdateRealityLevel();
        }

        /// <summary>
        /// Counts both pace partner lists, and a missing settings object or list counts as zero;
        /// for example, two pace partners and one adaptive one show 3.
        /// </summary>
        void UpdatePacePartners() =>
            pacePartnersValueLabel.text =
                ((controller.UserSettingsDataRemote?.PacePartners?.Length ?? 0) +
                 (controller.UserSettingsDataRemote?.AdaptivePacePartners?.Length ?? 0)).ToString();

        void UpdateGhostRiders()
        {
            ghostRidersValueLabel.text = controller.UserSettingsDataLocal.GhostRiderCount.ToString();
            increaseGhostRidersButton.SetSoftEnabled(!controller.UserSettingsDataLocal.HasMaximalGhostRiderCount());
            decreaseGhostRidersButton.SetSoftEnabled(!controller.UserSettingsDataLocal.HasMinimalGhostRiderCount());
        }

        void UpdateRealityLevel()
        {
            // The level is stored as a fraction: 0.5 shows as 50%.
            realityLevelValueLabel.text = $"{controller.UserSettingsDataRemote.RealityLevel * 100f}%";
            // Minus and plus are soft-disabled at the lowest and highest level.
            decreaseRealityLevelButton.SetSoftEnabled(!controller.UserSettingsDataRemote.HasMinimalRealityLevel());
            increaseRealityLevelButton.SetSoftEnabled(!controller.UserSettingsDataRemote.HasMaximalRealityLevel());

            // The warning appears only for a non-default level that was not changed this ride,
            // outside a long-term challenge stage. Example: Set with realityLevelModified false,
            // then minus through the mid-ride handler sets the flag, which hides the warning and
            // shows the changed-info row.
            realityLevelWarning.SetDisplay(
                !openedAsLongTermChallengeStage &&
                !realityLevelChangedMidRide &&
                !controller.UserSettingsDataRemote.HasDefaultRealityLevel());
            realityLevelChangedInfo.SetDisplay(!openedAsLongTermChallengeStage && realityLevelChangedMidRide);
        }

        void OpenCameraDistanceDropdown(Button button)
        {
            // The enum value cast to int marks the current item, and the picked index goes back to
            // the controller.
            ShowDropdown(button,
                controller.GetRiderCameraDistanceItems,
                (int)controller.UserSettingsDataRemote.RiderCameraDistance,
                i => controller.UpdateRiderCameraDistance(i),
                analyticsName: "camera-distance");
        }

        void UpdateHideNetRiders(bool hideNetRiders)
        {
            controller.UpdateHideNetRiders(hideNetRiders);
            // The analytics path joins the current prefix, for example
            // dashboard-menu/hide-net-riders before Set has run.
            hideOthersToggle.FireAnalytics(hideNetRiders, analyticsName + "/hide-net-riders");
        }
    }
}
