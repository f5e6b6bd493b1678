/*
 * Keeps a Bluetooth remote control's button notifications tied to its connection state. The
 * constructor subscribes at once if the device is already connected, then follows connection
 * changes. Each connect drains the input state, resolves the remote-control service and attaches
 * the abstract OnCharacteristicChanged, which subclasses use to decode frames. A disconnect drains
 * the input state and detaches that handler again. Disposal removes both the characteristic and
 * connection handlers before the base dispose runs.
 */
using Sydenor.Backend.Device.Ble;
using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Ble.Service;

namespace Sydenor.Backend.Device.RemoteControl
{
    /// <summary>
    /// Virtual shifting device, which is a remote-control style comunication - maps inputs from control characteristic
    /// </summary>
    public abstract class BaseBleRemoteControl : RemoteControlController
    {
        protected BaseBleRemoteControl(
            BleDevice device,
            RemoteControlType remoteControlType,
            RemoteControlInputSet supportedShiftInputs
        ) : base(device, remoteControlType, supportedShiftInputs)
        {
            if (this.Device.IsConnected)
            {
                this.SubscribeForRemoteControlEvents();
            }

            // This is registered after the first subscribe, so a device that connects later is
            // still picked up, and each reconnect subscribes again.
            this.Device.ConnectionStatusChanged += this.OnConnectionStatusChanged;
        }

        public override bool IsConnected => this.Device.IsConnected;

        protected BleService ShiftingService { get; private set; }

        private void SubscribeForRemoteControlEvents()
        {
            // The device may have sent button frames to a previous subscription (mid-gesture or stuck). Drain
            // anything still held there before listening again, so the tracker does not start on stale presses.
            ResetInputState();

            //Resolve the shifting service
            this.ShiftingService = ((BleDevice)this.Device).GetBestServiceForSourceType(DeviceSourceType.RemoteControl);
            // If the device offers no remote-control service, no handler is attached and
            // ShiftingService stays null, so the device sends no input until a later connect
            // resolves one.
            if (ShiftingService == null)
            {
                return;
            }

            this.ShiftingService.CharacteristicChanged += this.OnCharacteristicChanged;
        }

        protected abstract void OnCharacteristicChanged(BleService bleService, BaseCharacteristicValue value);

        private void OnConnectionStatusChanged(object sender, DeviceConnectionStatus status)
        {
            //Ensure sender
            if (sender != this.Device || this.Device?.Disposed != false)
            {
                return;
            }

            // Any status that leaves the device disconnected drops the subscription. A connected
            // status subscribes again, which also resolves the service again.
            if (!this.Device.IsConnected)
            {
                this.UnSubscribeRemoteControlEvents();
                return;
            }

            this.SubscribeForRemoteControlEvents();
        }

        protected override void DoDisposeManaged()
        {
            if (this.ShiftingService != null)
            {
                this.ShiftingService.CharacteristicChanged -= this.OnCharacteristicChanged;
            }

            // The connection handler is removed before unsubscribing, so no status change during
            // disposal can subscribe again.
            this.Device.ConnectionStatusChanged -= this.OnConnectionStatusChanged;

            this.UnSubscribeRemoteControlEvents();

            base.DoDisposeManaged();
        }

        /// <summary>
        /// An override that skips the base call leaves held inputs undrained and the characteristic
        /// handler attached.
        /// </summary>
        protected virtual void UnSubscribeRemoteControlEvents()
        {
            this.ResetInputState();

            if (this.ShiftingService != null)
            {
                this.ShiftingService.CharacteristicChanged -= this.OnCharacteristicChanged;
                // Clearing the service makes the dispose-time null check skip, and lets the next
                // connect resolve it again.
                this.ShiftingService = null;
            }
        }
    }
}
