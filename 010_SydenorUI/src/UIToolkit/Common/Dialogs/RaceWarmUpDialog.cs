/*
 * Shows a pre-start warm-up panel for a route training that is either a race or a group ride. The
 * panel shows the rider count, the elapsed warm-up time and the countdown to the start. The
 * constructor clones the dialog asset and wires the buttons to the callbacks passed in. It then
 * schedules Update to refresh the three labels and the shifting buttons' visibility every 1000 ms
 * from the stored training, warm-up and countdown function. Leaving by button or by Escape goes
 * through CloseAnd, so the dialog is closed before the leave callback runs.
 */
using System;
using System.Linq;
using Sydenor.Backend.Training;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Device.Cycling;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Training;
using PeldaRia.Utils.Formatters;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Dialogs
{
    public sealed class RaceWarmUpDialog : UitkDialog, IDialogWithShifting
    {
        private readonly Label ridersCountLabel;
        private readonly Label warmupTimeLabel;
        private readonly Label countDownTimeLabel;
        /// <summary>
        /// Only Update reads this, so a change shows or hides the shift buttons at the next
        /// one-second tick, not at once.
        /// </summary>
        public bool ShiftingButtonsEnabled { get; set; }
        private readonly VisualElement shiftingButtonsContainer;
        public override VisualElement Root { get; }

        public RaceWarmUpDialog(Backend.Training.RouteTraining training, Backend.Training.Route.WarmupTraining warmup, Action leave, Func<double> secondsToStartFunc, Action openSettings, RouteTrainingScreen trainingScreen, Action shiftGearPlus = null, Action shiftGearMinus = null)
        {
            // A clear overlay keeps the ride visible behind the panel, and FlexStart alignment
            // places the panel at the start of the main axis.
            Style = new PlacementStyle { OverlayColor = Color.clear, Alignment = Justify.FlexStart};
            Root = UitkScreensManager.Instance.GetDialogAsset<RaceWarmUpDialog>().CloneTree();
            var titleLabel = Root.AssertQ<Label>("TitleLabel");
            ridersCountLabel = Root.AssertQ<Label>("RidersCountLabel");
            warmupTimeLabel = Root.AssertQ("WarmUpBox").AssertQ<Label>("Value");
            countDownTimeLabel = Root.AssertQ("CountDownBox").AssertQ<Label>("Value");
            var leaveButton = Root.AssertQ<Button>("LeaveButton");
            var pairDevicesButton = Root.AssertQ<Button>("DevicesButton");
            var settingsButton = Root.AssertQ<Button>("SettingsButton");
            var customizationButton = Root.AssertQ<Button>("CustomizationButton");
            shiftingButtonsContainer = Root.AssertQ<VisualElement>("ShiftingButtons");
            var shiftMinusButton = shiftingButtonsContainer.AssertQ<Button>("ShiftMinus");
            var shiftPlusButton = shiftingButtonsContainer.AssertQ<Button>("ShiftPlus");
            // The shift callbacks are optional, so the null-conditional invokes make these buttons
            // do nothing when no callback was passed.
            shiftMinusButton.Clicked(() => shiftGearMinus?.Invoke());
            shiftPlusButton.Clicked(() => shiftGearPlus?.Invoke());

            // The header wording depends on the training's runtime type: a RaceTraining gets the
            // race text, and any other route training gets the group-ride text.
            Root.AssertQ("CountDownBox").AssertQ<Label>("Header").text = training is Backend.Training.RaceTraining
                ? I18n.Get("TrainingWarmupDialogRaceStartsIn").ToUpper()
                : I18n.Get("TrainingWarmupDialogGroupRideStartsIn").ToUpper();
            // Shows a zero time until the first scheduled Update overwrites it.
            warmupTimeLabel.text = TimeFormatter.Format(0);

            leaveButton.Clicked(() => CloseAnd(leave));
            pairDevicesButton.Clicked(() => Screens.Push(CyclingPairedDevicesScreenBase.CreateScreen(true)));
            settingsButton.Clicked(openSettings);
            customizationButton.Clicked(() => RouteTrainingScreen.OpenCustomizeScreen(Backend.Training.Customization.RideScreenVariant.Route, trainingScreen));

            leaveAction = leave;
            getSecondsToStart = secondsToStartFunc;
            warmupTraining = warmup;
            routeTraining = training;
            titleLabel.text = training.TrainingDisplayName();
            // Refreshes through the root's scheduler every 1000 ms, so every label can lag the
            // real values by up to a second.
            Root.schedule.Execute(Update).Every(1000);
        }

        private readonly Action leaveAction;
        private readonly Func<double> getSecondsToStart;
        private readonly Backend.Training.RouteTraining routeTraining;
        private readonly Backend.Training.Route.WarmupTraining warmupTraining;

        private void Update()
        {
            // Guards against a null training or warm-up passed to the constructor; the labels then
            // keep their previous text.
            if (routeTraining == null || warmupTraining == null)
            {
                return;
            }

            var riders = routeTraining.AllRiders.OfType<Backend.Training.Riders.NetRider>().Count();
            // The shown count is the number of NetRider entries plus one, so three networked
            // riders display as 4.
            var ridersCount = riders + 1;
            ridersCountLabel.text = ridersCount.ToString();
            warmupTimeLabel.text = TimeFormatter.Format(warmupTraining.Time);
            // The countdown comes from the caller's function on each tick; this dialog keeps no
            // timer of its own.
            countDownTimeLabel.text = TimeFormatter.Format(getSecondsToStart());
            shiftingButtonsContainer.SetDisplay(ShiftingButtonsEnabled);
        }

        private void CloseAnd(Action action)
        {
            // Closes first and then runs the action, so the callback runs with the dialog already
            // dismissed; a null action only closes it.
            Close();
            action?.Invoke();
        }

        public override void OnEscape()
        {
            CloseAnd(leaveAction);
        }
    }
}
