/*
 * Adds a start countdown and a leave button to the shared warm-up overlay for a race or a group
 * ride. Init stores the seconds-to-start function, runs the base Init, picks the header text and
 * rescans. Each one-second tick formats the countdown from that function after the base refresh.
 */
using System;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Route;
using Sydenor.Backend.Social.Training.RideChat;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using PeldaRia.Utils.Formatters;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.WarmUp
{
    public sealed class RaceWarmUpOverlayScreen : BaseWarmUpOverlayScreen
    {
        private Label countDownTimeLabel;
        private Button leaveButton;
        private Label headerLabel;
        private Func<double> getSecondsToStart;

        public void Init(
            Backend.Training.RouteTraining training,
            WarmupTraining warmup,
            Action leave,
            Func<double> secondsToStartFunc,
            Action openSettings,
            RouteTrainingScreen trainingScreen,
            Action shiftGearPlus,
            Action shiftGearMinus,
            RideChatController chatController,
            IUserSettingsManager settingsManager,
            bool tutorialMode)
        {
            getSecondsToStart = secondsToStartFunc;
            Init(training, warmup, leave, openSettings, trainingScreen, shiftGearPlus, shiftGearMinus, chatController,
                settingsManager, tutorialMode);
            // A RaceTraining gets the race header and any other training gets the group ride
            // header, both upper-cased.
            headerLabel.text = routeTraining is RaceTraining
                ? I18n.Get("TrainingWarmupDialogRaceStartsIn").ToUpper()
                : I18n.Get("TrainingWarmupDialogGroupRideStartsIn").ToUpper();

            ReScan();
        }

        protected override void LoadViews()
        {
            base.LoadViews();

            // The countdown value and its header both sit inside the CountDownBox element.
            countDownTimeLabel = root.AssertQ("CountDownBox").AssertQ<Label>("Value");
            leaveButton = root.AssertQ<Button>("LeaveButton");
            headerLabel = root.AssertQ("CountDownBox").AssertQ<Label>("Header");

            // Leaving by button takes the same path as Escape in the base class: close first, then
            // invoke the leave callback.
            leaveButton.Clicked(() => CloseAnd(leaveAction));
        }

        // --- Override ---

        protected override void UpdateUI()
        {
            base.UpdateUI();
            // getSecondsToStart is null until Init, so ticks before then skip the countdown.
            if (getSecondsToStart == null)
                return;
            // The function is called again on every tick, so the label shows the current time left
            // rather than a value fixed at Init.
            countDownTimeLabel.text = TimeFormatter.Format(getSecondsToStart());
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            base.SetUpNavigation(navigation);

            // Focus starts on the leave button.
            navigation.Default = leaveButton;

            // The null-conditional calls skip chat navigation if the widgets were not created.
            // Each chat widget is linked to the leave button and to the other chat widget, so
            // focus can move between all three.
            rideChatWidget?.AutoNestedNavigation(navigation, leaveButton, rideChatButtonWidget);
            rideChatButtonWidget?.AutoNestedNavigation(navigation, rideChatWidget, leaveButton);
        }
    }
}
