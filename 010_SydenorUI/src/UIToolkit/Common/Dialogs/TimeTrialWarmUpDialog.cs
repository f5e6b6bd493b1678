/*
 * Dialog shown during a route training warm-up. The constructor clones the dialog asset, wires the
 * start, leave, devices, settings, customization and gear-shift buttons, and keeps the route
 * training and warm-up objects. The root's scheduler then calls Update every 1000 ms to refresh
 * the rider count, the warm-up time and whether the shift buttons show. Start, leave and escape
 * all go through CloseAnd, so the dialog closes before their callbacks run.
 */
using System;
using System.Linq;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.Riders;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Device.Cycling;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Training;
using PeldaRia.Utils.Formatters;
using UnityEngine.UIElements;
using Button = UnityEngine.UIElements.Button;
using Label = UnityEngine.UIElements.Label;

namespace Sydenor.UI.UIToolkit.Common.Dialogs
{
    public class TimeTrialWarmUpDialog : UitkDialog, IDialogWithShifting
    {
        #region Containers

        private readonly Label ridersCountLabel;
        private readonly Label warmupTimeLabel;
        private readonly VisualElement shiftingButtonsContainer;
        private readonly Action leaveAction;
        #endregion

        public TimeTrialWarmUpDialog(RouteTraining training, Backend.Training.Route.WarmupTraining warmup, Action start, Action leave, Action openSettings, RouteTrainingScreen trainingScreen, Action shiftGearPlus = null, Action shiftGearMinus = null)
        {
            // A clear overlay with flex-start alignment places the dialog at the start of its
            // container without tinting what lies behind it.
            Style = new PlacementStyle()
            {
                OverlayColor = UnityEngine.Color.clear,
                Alignment = Justify.FlexStart
            };

            Root = UitkScreensManager.Instance.GetDialogAsset<TimeTrialWarmUpDialog>().CloneTree();

            var titleLabel = Root.AssertQ<Label>("TitleLabel");
            ridersCountLabel = Root.AssertQ<Label>("RidersCountLabel");
            
            // The Value label is looked up inside WarmUpBox, so another label named Value
            // elsewhere in the tree is not picked.
            warmupTimeLabel = Root.AssertQ("WarmUpBox").AssertQ<Label>("Value");

            var startButton = Root.AssertQ<Button>("StartButton");
            var leaveButton = Root.AssertQ<Button>("LeaveButton");
            var devicesButton = Root.AssertQ<Button>("DevicesButton");
            var settingsButton = Root.AssertQ<Button>("SettingsButton");
            var customizationButton = Root.AssertQ<Button>("CustomizationButton");

            shiftingButtonsContainer = Root.AssertQ("ShiftingButtons");
            var shiftMinusButton = shiftingButtonsContainer.AssertQ<Button>("ShiftMinus");
            var shiftPlusButton = shiftingButtonsContainer.AssertQ<Button>("ShiftPlus");
            // The gear callbacks are optional; when they are null, the buttons do nothing on
            // click.
            shiftMinusButton.Clicked(() => shiftGearMinus?.Invoke());
            shiftPlusButton.Clicked(() => shiftGearPlus?.Invoke());

            startButton.Clicked(() => CloseAnd(start));
            leaveButton.Clicked(() => CloseAnd(leave));

            devicesButton.Clicked(() =>
            {
                Screens.Push(CyclingPairedDevicesScreenBase.CreateScreen(true));
            });

            settingsButton.Clicked(openSettings);

            customizationButton.Clicked(() => RouteTrainingScreen.OpenCustomizeScreen(RideScreenVariant.Route, trainingScreen));

            // Kept for OnEscape, which reuses the leave path.
            leaveAction = leave;
            warmupTraining = warmup;
            routeTraining = training;
            titleLabel.text = training.TrainingDisplayName();

            // Update is the only place ShiftingButtonsEnabled is applied, so a change to it
            // appears on the next tick, up to a second later.
            Root.schedule.Execute(Update).Every(1000);
        }

        private readonly RouteTraining routeTraining;
        private readonly Backend.Training.Route.WarmupTraining warmupTraining;

        /// <summary>
        /// Only read by Update; setting it has no visible effect until the next scheduled tick.
        /// </summary>
        public bool ShiftingButtonsEnabled { get; set; }

        public void Update()
        {
            // With either training object missing, the labels keep their previous text.
            if (routeTraining == null || warmupTraining == null) 
                return;

            // Counts only riders of type NetRider and adds one, e.g. three NetRider entries show
            // 4.
            var ridersCount = routeTraining.AllRiders.OfType<NetRider>().Count() + 1;
            ridersCountLabel.text = ridersCount.ToString();

            warmupTimeLabel.text = TimeFormatter.Format(warmupTraining.Time, TimeFormat.Style1);
            
            shiftingButtonsContainer.SetDisplay(ShiftingButtonsEnabled);
        }
        
        /// <summary>
        /// Closes first and then invokes the action; with a null action the dialog just closes.
        /// </summary>
        private void CloseAnd(Action action)
        {
            Close();
            action?.Invoke();
        }

        public override UnityEngine.UIElements.VisualElement Root { get; }

        /// <summary>
        /// Escape behaves like the leave button, calling the leave callback after closing.
        /// </summary>
        public override void OnEscape()
        {
            CloseAnd(leaveAction);
        }
    }
}
