/*
 * Offers plus and minus shift buttons that call actions supplied by the caller. An update function
 * registered at a 250 ms interval soft-disables a button when the bike's shifting controller is at
 * that end of its gear range. Init must supply the DeviceSetManager before the update can read the
 * controller; until then the update returns without changing anything.
 */
namespace Sydenor.UI.UIToolkit.Training.Shifting
{
    using System;
    using Sydenor.Backend.DeviceSet;
    using Sydenor.UI.UIToolkit.Common.Elements;
    using Sydenor.UI.UIToolkit.Common.Elements.Utils;
    using Sydenor.UI.UIToolkit.Training.Customization;
    using UnityEngine.UIElements;

    public class ShiftingControlWidget : UitkTemplateScript, ITrainingScreenWidget, ICustomizableMock
    {
        /// <summary>
        /// Times in milliseconds, passed as repeatDelay (1000) and repeatInterval (200) for both
        /// buttons.
        /// </summary>
        private const double RepeatedActionDelay = 1000.0;
        private const double RepeatedActionInterval = 200.0;

        private readonly Button shiftPlusButton;
        private readonly Button shiftMinusButton;

        private DeviceSetManager deviceSetManager;

        public ShiftingControlWidget(VisualElement root)
            : base(root)
        {
            this.shiftPlusButton = root.AssertQ<Button>("ShiftPlus");
            this.shiftMinusButton = root.AssertQ<Button>("ShiftMinus");
            this.RegisterUpdateFunc(this.UpdateButtonsSoftDisabled, TimeSpan.FromMilliseconds(250.0));
        }

        public void Init(DeviceSetManager manager)
        {
            this.deviceSetManager = manager;
        }

        public void SetActions(Action shiftPlusAction, Action shiftMinusAction)
        {
            // The single and the repeated callback run the same action, and a null action makes
            // the click do nothing.
            this.shiftPlusButton.Clicked(
                callback: () => shiftPlusAction?.Invoke(),
                repeatedCallback: () => shiftPlusAction?.Invoke(),
                repeatDelay: TimeSpan.FromMilliseconds(RepeatedActionDelay),
                repeatInterval: TimeSpan.FromMilliseconds(RepeatedActionInterval));

            this.shiftMinusButton.Clicked(
                callback: () => shiftMinusAction?.Invoke(),
                repeatedCallback: () => shiftMinusAction?.Invoke(),
                repeatDelay: TimeSpan.FromMilliseconds(RepeatedActionDelay),
                repeatInterval: TimeSpan.FromMilliseconds(RepeatedActionInterval));
        }

        private void UpdateButtonsSoftDisabled()
        {
            var ctrl = this.deviceSetManager?.BikeDeviceSet?.ShiftingController;
            if (ctrl == null)
            {
                return;
            }

            // With no current gear, both buttons stay enabled. Example: with 12 gears,
            // SequentialIndex 11 disables plus and SequentialIndex 0 disables minus.
            this.shiftPlusButton.SetSoftEnabled(ctrl.CurrentGear == null || ctrl.SequentialIndex < ctrl.GearsCount - 1);
            this.shiftMinusButton.SetSoftEnabled(ctrl.CurrentGear == null || ctrl.SequentialIndex > 0);
        }

        void ICustomizableMock.MockInit(Backend.Training.Customization.RideScreenVariant variant)
        {
            // In mock mode the widget is simply hidden.
            this.SetDisplay(false);
        }
    }
}
