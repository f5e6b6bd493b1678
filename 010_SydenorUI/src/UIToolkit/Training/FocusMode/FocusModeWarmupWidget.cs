/*
 * Shows the warmup countdown with leave, start, devices and settings buttons and a shifting
 * widget. The constructor looks up the elements, shows a formatted zero and registers a one-second
 * refresh. Init wires the buttons: leave and start go through HideAnd, while devices and settings
 * call their actions directly. It then stores the warmup training and shows the widget. The
 * refresh stays idle until Init has stored a training.
 */
using System;
using Sydenor.Backend.Training.Route;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Training.Shifting;
using PeldaRia.Utils.Formatters;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.FocusMode
{
    public class FocusModeWarmupWidget : UitkTemplateScript
    {
        private readonly Label warmupTimeLabel;
        private readonly Button leaveButton;
        private readonly Button startButton;
        private readonly Button devicesButton;
        private readonly Button settingsButton;
        private readonly ShiftingWidget shiftingWidget;
        private WarmupTraining warmupTraining;

        public FocusModeWarmupWidget(VisualElement root) : base(root)
        {
            warmupTimeLabel = Root.AssertQ("Timer").AssertQ<Label>("Value");
            leaveButton = Root.AssertQ<Button>("LeaveButton");
            startButton = Root.AssertQ<Button>("StartButton");
            devicesButton = Root.AssertQ<Button>("DevicesButton");
            settingsButton = Root.AssertQ<Button>("SettingsButton");
            shiftingWidget = new ShiftingWidget(Root.AssertQ("ShiftingWidget"));
            warmupTimeLabel.text = TimeFormatter.Format(0);

            // The timer is refreshed once per second, so it can trail the warmup time by up to a
            // second.
            RegisterUpdateFunc(WarmUpUpdate, TimeSpan.FromSeconds(1));
        }

        public void Init(WarmupTraining warmup, Action start, Action leave, Action openSettings, Action openDevices)
        {
            leaveButton.Clicked(() => HideAnd(leave));
            startButton.Clicked(() => HideAnd(start));
            // Devices and settings are attached without HideAnd, unlike leave and start.
            devicesButton.Clicked(openDevices);
            settingsButton.Clicked(openSettings);
            shiftingWidget.Init();
            warmupTraining = warmup;
            SetDisplay(true);
        }

        private void WarmUpUpdate()
        {
            // This guard covers ticks that arrive between construction and Init.
            if (warmupTraining == null)
                return;

            warmupTimeLabel.text = TimeFormatter.Format(warmupTraining.Time);
        }
    }
}
