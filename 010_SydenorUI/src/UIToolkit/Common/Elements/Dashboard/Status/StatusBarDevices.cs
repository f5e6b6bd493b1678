/*
 * Shows one indicator per device type in the status bar, plus a count of connected devices, and
 * opens the paired-devices screen on click. The constructor finds the indicator elements, and Set
 * pushes each device's connection status from a StatusBarContext into its indicator and recomputes
 * the count. Once the root is attached to a panel, a scheduled callback toggles every indicator's
 * blink light every 500 ms, all in step.
 */
using System.Collections.Generic;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Dashboard;
using Sydenor.Backend.Device;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Dashboard.Status {
    /// <summary>
    ///     Represents the status of connected devices in the RideStatusBar.
    /// </summary>
    public class StatusBarDevices : StatusBarSwappableItem, IStatusBarItem {
        /// <summary>
        /// Required: it is the only indicator found with AssertQ, and Set and IndicatorBlink use it
        /// without a null check.
        /// </summary>
        private readonly DeviceIndicator trainer;

        /// <summary>
        /// May be null when the template has no element with this name, so every use goes through
        /// ?. or the filtered allIndicators list.
        /// </summary>
        private readonly DeviceIndicator cadence;
        private readonly DeviceIndicator heartRate;
        private readonly DeviceIndicator shifting;
        private readonly DeviceIndicator companion;
        /// <summary>
        /// Non-null indicators only, so the blink loop needs no null checks.
        /// </summary>
        private readonly List<DeviceIndicator> allIndicators;

        /// <summary>
        /// Lives inside the trainer element, so it can only be found after trainer is created.
        /// </summary>
        private Label connectedDevicesCountLabel;

        /// <summary>
        ///     Gets the visual element that can be navigated by the user.
        /// </summary>
        public VisualElement NavigableElement { get; }

        /// <summary>
        ///     Class representing the connection status of devices in the device status bar.
        /// </summary>
        public StatusBarDevices(VisualElement root) : base(root) {
            trainer = DeviceIndicator.Create(root.AssertQ<VisualElement>("Trainer"));
            connectedDevicesCountLabel = trainer.Root.Q<Label>("CountLabel");

            cadence = DeviceIndicator.Create(root.Q<VisualElement>("Cadence"));
            heartRate = DeviceIndicator.Create(root.Q<VisualElement>("HeartRate"));
            shifting = DeviceIndicator.Create(root.Q<VisualElement>("Shifting"));
            companion = DeviceIndicator.Create(root.Q<VisualElement>("Companion"));

            allIndicators = new List<DeviceIndicator> {trainer, cadence, heartRate, shifting, companion};
            // Drops the optional indicators whose elements were missing.
            allIndicators.RemoveAll(x => x == null);

            NavigableElement = root.AssertQ<VisualElement>("DevicesBackground");
            NavigableElement.Clicked(
                    () => {
                        Screens.NavigateTo(new BasicScreenAddress(ScreenType.PairedDevices));
                    },
                    "statusbar/devices"
            );

            root.RegisterCallback<AttachToPanelEvent>(_ => OnAttachToPanel());
        }

        public void Set(StatusBarContext dataContext) {
            trainer.SetStatus(dataContext.DeviceStatusTrainer);
            cadence?.SetStatus(dataContext.DeviceStatusCadence);
            heartRate?.SetStatus(dataContext.DeviceStatusHeartRate);
            shifting?.SetStatus(dataContext.DeviceStatusShifting);
            // Companion status is nullable in the context, and a null value is shown as
            // Disconnected rather than hiding the indicator.
            companion?.SetStatus(dataContext.DeviceStatusCompanion ?? DeviceConnectionStatus.Disconnected);

            // A null or non-Connected status adds 0. For example, trainer and heart rate Connected
            // and cadence Connecting give 2.
            var connectedDevicesCount =
                    (dataContext.DeviceStatusTrainer == DeviceConnectionStatus.Connected ? 1 : 0) +
                    (dataContext.DeviceStatusCadence == DeviceConnectionStatus.Connected ? 1 : 0) +
                    (dataContext.DeviceStatusHeartRate == DeviceConnectionStatus.Connected ? 1 : 0) +
                    (dataContext.DeviceStatusShifting == DeviceConnectionStatus.Connected ? 1 : 0) +
                    (dataContext.DeviceStatusCompanion == DeviceConnectionStatus.Connected ? 1 : 0);

            connectedDevicesCountLabel?.SetTextOrHide(connectedDevicesCount.ToString());
        }

        /// <summary>
        ///     Sets whether this navigation item is participating in focusable navigation.
        /// </summary>
        public override void EnableNavigation(bool enable) {
            NavigableElement.focusable = enable;
        }

        private void OnAttachToPanel() {
            Root.schedule.Execute(IndicatorBlink).Every(500);
        }

        private void IndicatorBlink() {
            // The trainer's light is the reference state, and every indicator receives its
            // negation, so all lights blink together.
            var state = !trainer.BlinkingLightOn;
            allIndicators.ForEach(x => { x.BlinkingLightOn = state; });
        }

        /// <summary>
        /// Wraps one device element, which serves as the status image, and its required child
        /// "Indication", which carries the blink light.
        /// </summary>
        private class DeviceIndicator {
            public VisualElement Root { get; }

            private readonly VisualElement image;
            private readonly VisualElement light;

            public DeviceIndicator(VisualElement root) {
                Root = root;
                image = root;
                light = root.AssertQ<VisualElement>("Indication");
            }

            /// <summary>
            /// Returns null instead of throwing when the element is absent, which is what makes the
            /// optional indicators possible.
            /// </summary>
            public static DeviceIndicator Create(VisualElement root) {
                return root != null ? new DeviceIndicator(root) : null;
            }

            /// <summary>
            /// A null status hides the image. Any other value shows it with at most one of the
            /// "connected" or "connecting" classes, so Disconnected clears both.
            /// </summary>
            public void SetStatus(DeviceConnectionStatus? status) {
                if (!status.HasValue) {
                    image.SetDisplay(false);
                    return;
                }

                image.SetDisplay(true);
                image.EnableInClassList("connected", status.HasValue && status == DeviceConnectionStatus.Connected);
                image.EnableInClassList("connecting", status.HasValue && status == DeviceConnectionStatus.Connecting);
            }

            public bool BlinkingLightOn {
                // The light's on/off state is stored only as the "blink" class, and the getter
                // reads it back from there.
                get => light.ClassListContains("blink");
                set => light.EnableInClassList("blink", value);
            }
        }
    }
}
