/*
 * Lists the remotes the input controller currently reports as device info, and clears the stored
 * bindings of both the HID and BLE remote configurations.
 */
using Sydenor.Backend.Device;
using Sydenor.Backend.Device.RemoteControl;
using Sydenor.UI.Input;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sydenor.UI
{
    public class UnityInputDeviceProvider : IUnityInputDeviceProvider, IRemoteControlBindingsResetter
    {
        public IEnumerable<IDeviceInfo> GetConnectedDevices()
        {
            var devices = InputController.Instance?.ConnectedRemotes;
            // A missing controller, a null list or an empty one all yield an empty array;
            // otherwise the remotes are copied into a new list.
            return (devices?.Count ?? 0) == 0 ? Array.Empty<IDeviceInfo>() : devices.ToList();
        }

        public void ResetAllBindings()
        {
            HidRemoteControlConfiguration.ResetAllBindings();
            BleRemoteDeviceConfiguration.ResetAllBindings();
        }
    }
}
