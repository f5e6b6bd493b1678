/*
 * Lets the user choose which controls appear on a workout adjustment ride screen and shows
 * non-interactive previews of them. Each toggle writes its setting through a property: pause
 * visibility goes to the ride screen customization manager for the current variant, kudos to local
 * user settings and workout chat to remote user settings. Reload then reads all three back and
 * refreshes the toggles and previews. The training type decides which adjustment preview and which
 * extra widgets are shown, and the chat option is hidden for minors. Done runs the change callback
 * before closing, while Escape closes without it.
 */
using System;
using Sydenor.Backend.Activity.Model;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.User.Settings;
using Sydenor.Backend.User.Util;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Training.Customization;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.WorkoutAdjustment.Customization
{
    public class WorkoutAdjustmentCustomizationScreen : UitkScreen, IScaling<DashboardScaling>
    {
        private IRideScreenCustomizationManager customizationManager;
        private IUserSettingsManager userSettingsManager;

        private Button doneButton;
        private VisualElement pauseWidget;
        private VisualElement kudosWidget;
        private VisualElement rideChatWidget;
        private PowerControlWorkoutAdjustWidget powerAdjustmentWidget;
        private SlopeControlWorkoutAdjustWidget slopeAdjustmentWidget;
        private WorkoutAdjustmentWidget workoutAdjustmentWidget;

        private Toggle pauseToggle;
        private Toggle kudosToggle;
        private Toggle rideChatToggle;

        private RideScreenVariant rideScreenVariant;
        private ActivityTrainingType trainingType;

        private Action onChanged;
        private bool isUserMinor;

        /// <summary>
        /// Must run after LoadViews, since it initializes widgets created there, and before any
        /// toggle is used, since the settings properties need the managers fetched here.
        /// </summary>
        public void Init(RideScreenVariant variant, ActivityTrainingType trainingType, Action onChangedAction)
        {
            rideScreenVariant = variant;
            onChanged = onChangedAction;
            this.trainingType = trainingType;

            customizationManager = Caliburn.Micro.IoC.Get<IRideScreenCustomizationManager>();
            userSettingsManager = Caliburn.Micro.IoC.Get<IUserSettingsManager>();

            var user = Caliburn.Micro.IoC.Get<IUserProfileManager>().GetUser();
            // Whether the user is a minor is read once here; Reload uses the stored flag.
            isUserMinor = user.IsMinor();
            ((ICustomizableMock)workoutAdjustmentWidget).MockInit(rideScreenVariant);
            powerAdjustmentWidget.MockInit(rideScreenVariant);
            slopeAdjustmentWidget.MockInit(rideScreenVariant);
            Reload();
        }

        protected override void LoadViews()
        {
            base.LoadViews();

            var elementsContainer = root.AssertQ("Widgets");

            pauseWidget = elementsContainer.AssertQ("PauseButtonWidget");
            kudosWidget = elementsContainer.AssertQ("KudosSimpleButtonWidget");
            rideChatWidget = elementsContainer.AssertQ("RideChatButtonWidget");
            workoutAdjustmentWidget = new WorkoutAdjustmentWidget(elementsContainer.AssertQ("WorkoutAdjustmentWidget"));
            powerAdjustmentWidget = new PowerControlWorkoutAdjustWidget(elementsContainer.AssertQ("PowerAdjustmentWidget"));
            slopeAdjustmentWidget = new SlopeControlWorkoutAdjustWidget(elementsContainer.AssertQ("SlopeAdjustmentWidget"));

            var optionsContainer = root.AssertQ("OptionsBox");
            pauseToggle = optionsContainer.AssertQ("Pause").AssertQ<Toggle>("Toggle");
            kudosToggle = optionsContainer.AssertQ("Kudos").AssertQ<Toggle>("Toggle");
            rideChatToggle = optionsContainer.AssertQ("RideChat").AssertQ<Toggle>("Toggle");

            doneButton = root.AssertQ<Button>("DoneButton");

            // Child picking is turned off and the button is made non-focusable, so the preview
            // ignores pointer input and SetUpNavigation, which only wires focusable elements,
            // leaves it out.
            pauseWidget.DeactivateChildrenPicking();
            pauseWidget.AssertQ<Button>().focusable = false;

            kudosWidget.DeactivateChildrenPicking();
            kudosWidget.AssertQ<Button>().focusable = false;

            rideChatWidget.DeactivateChildrenPicking();
            rideChatWidget.AssertQ<Button>().focusable = false;

            workoutAdjustmentWidget.Root.DeactivateChildrenPicking();
            powerAdjustmentWidget.Root.DeactivateChildrenPicking();
            slopeAdjustmentWidget.Root.DeactivateChildrenPicking();

            // Each toggle saves its setting and then reloads, so the screen shows the value read
            // back from storage.
            pauseToggle.RegisterValueChangedCallback(evt =>
            {
                PauseEnabled = evt.newValue;
                Reload();
            });

            kudosToggle.RegisterValueChangedCallback(evt =>
            {
                KudosEnabled = evt.newValue;
                Reload();
            });

            rideChatToggle.RegisterValueChangedCallback(evt =>
            {
                WorkoutChatEnabled = evt.newValue;
                Reload();
            });

            doneButton.Clicked(Finish);
        }

        private void Reload()
        {
            // SetValueWithoutNotify updates each toggle without firing its callback again, which
            // would otherwise save and reload once more.
            var isEnabled = PauseEnabled;
            pauseWidget.EnableInClassList("disabled", !isEnabled);
            pauseToggle.SetValueWithoutNotify(isEnabled);

            isEnabled = KudosEnabled;
            kudosWidget.EnableInClassList("disabled", !isEnabled);
            kudosToggle.SetValueWithoutNotify(isEnabled);

            isEnabled = WorkoutChatEnabled;
            rideChatWidget.EnableInClassList("disabled", !isEnabled);
            rideChatToggle.SetValueWithoutNotify(isEnabled);

            // The previews are refreshed after the three settings are read, so they reflect the
            // new pause visibility.
            workoutAdjustmentWidget.UpdatePauseButtonVisibilityCustomizePreview();
            ((ICustomizableAffected)powerAdjustmentWidget).OnCustomizeUpdate();
            ((ICustomizableAffected)slopeAdjustmentWidget).OnCustomizeUpdate();

            // At most one adjustment preview is visible: for PowerControlWorkout only the power
            // widget shows, and for a type outside these three none does.
            workoutAdjustmentWidget.SetDisplay(trainingType == ActivityTrainingType.Workout);
            powerAdjustmentWidget.SetDisplay(trainingType == ActivityTrainingType.PowerControlWorkout);
            slopeAdjustmentWidget.SetDisplay(trainingType == ActivityTrainingType.SlopeControlWorkout);

            // The pause preview appears only for slope control and power control workouts.
            pauseWidget.SetDisplay(trainingType is ActivityTrainingType.SlopeControlWorkout or ActivityTrainingType.PowerControlWorkout);
            // For a minor, both the chat preview and the row holding its toggle are hidden, and
            // the return skips the training type check below.
            if (isUserMinor)
            {
                rideChatWidget.SetDisplay(false);
                rideChatToggle.parent.SetDisplay(false);
                return;
            }

            // For other users, chat is hidden only for slope control workouts; for
            // PowerControlWorkout it stays visible next to the pause preview.
            rideChatWidget.SetDisplay(trainingType != ActivityTrainingType.SlopeControlWorkout);
            rideChatToggle.parent.SetDisplay(trainingType != ActivityTrainingType.SlopeControlWorkout);
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            // Focus starts on Done, and every focusable element gets root as its target for left,
            // right, up and down navigation.
            navigation.Default = doneButton;
            foreach (var focusable in root.Query().Where(x => x.focusable).ToList()) focusable.Navigation(navigation).Left(root).Right(root).Up(root).Down(root);
        }

        // --- Override ---

        public override string AnalyticName => "workout-adjustment-customization";

        private bool PauseEnabled
        {
            // Pause visibility is stored per ride screen variant, so the same screen can show
            // different values for different variants.
            get => customizationManager.GetPauseButtonWidget(rideScreenVariant).PauseButtonVisibility;
            set => customizationManager.SetPauseButtonWidget(rideScreenVariant, x => x.PauseButtonVisibility = value);
        }

        private bool KudosEnabled
        {
            // Kudos is a local setting, while workout chat below goes through the remote settings.
            get => userSettingsManager.GetLocalSettings().KudosEnabled;
            set => userSettingsManager.SaveLocalSettings(s => s.KudosEnabled = value);
        }

        private bool WorkoutChatEnabled
        {
            get => userSettingsManager.GetRemoteSettings().WorkoutChatEnabled;
            set => userSettingsManager.SaveRemoteSettings(s => s.WorkoutChatEnabled = value);
        }

        /// <summary>
        /// Escape closes without invoking onChanged; Finish invokes it first and then closes.
        /// </summary>
        public override void OnEscape()
        {
            Close();
        }

        private void Finish()
        {
            onChanged?.Invoke();
            Close();
        }
    }
}
