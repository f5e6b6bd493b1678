using Sydenor.Backend.Device.Ble;
using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Ble.Cycplus;
using Sydenor.Backend.Device.Ble.Service;

using NLog;

using PeldaRia.Logging;

namespace Sydenor.Backend.Device.RemoteControl
{
    /// <summary>
    /// Cycplus BC2 remote control, combination of plus / minus buttons.
    /// </summary>
    public class CycplusBc2RemoteControl : BaseBleRemoteControl
    {
        public CycplusBc2RemoteControl(BleDevice device) : base(
            device,
            RemoteControlType.CycplusBc2,
            RemoteControlInputSet.Of(RemoteControlCommandType.Decrease, RemoteControlCommandType.Increase)
        )
        {
        }

        /// <summary>
        /// Frames from other services or of other value types are ignored.
        /// </summary>
        protected override void OnCharacteristicChanged(BleService bleService, BaseCharacteristicValue value)
        {
            //Ensure shifting event
            if (this.Disposed || bleService != this.ShiftingService || !(value is CycplusBc2Value state))
            {
                return;
            }

            this.UpdateInputState(PressedButtons(state));
        }

        /// <summary>
        /// A held button keeps reporting <c>Pressed</c> (or <c>LongPressed</c>) until its
        /// release edge arrives, so translating the latest frame yields the full input set.
        /// </summary>
        public static RemoteControlInputSet PressedButtons(CycplusBc2Value state) =>
            RemoteControlInputSet.Empty
                .With(RemoteControlCommandType.Decrease, IsDown(state.MinusButtonState))
                .With(RemoteControlCommandType.Increase, IsDown(state.PlusButtonState));

        /// <summary>
        /// Any state other than Pressed or LongPressed counts as released.
        /// </summary>
        private static bool IsDown(CycplusButtonState state) =>
            state == CycplusButtonState.Pressed || state == CycplusButtonState.LongPressed;
    }
}
