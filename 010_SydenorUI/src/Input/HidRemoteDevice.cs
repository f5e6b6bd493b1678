using JetBrains.Annotations;
using Sydenor.Backend.Device;

namespace Sydenor.UI.Input
{
    /// <summary>
    /// Represents a remote control device connected via Human Interface Device (HID) protocol.
    /// </summary>
    public class HidRemoteDevice : IRemoteDeviceData
    {
        [CanBeNull]
        public string Name { get; set; }

        public string DeviceId { get; }

        public RemoteDeviceConnectionType ConnectionType => RemoteDeviceConnectionType.Hid;

        /// <summary>
        /// Derived from HidDeviceType, so it always matches the enum name and cannot be set apart
        /// from it.
        /// </summary>
        public string DeviceType => HidDeviceType.ToString();

        public HidDeviceType HidDeviceType { get; }

        public IDeviceInfo DeviceInfo { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="HidRemoteDevice"/> class.
        /// Automatically adds the device configuration with default mappings for the specified device type.
        /// </summary>
        /// <param name="hidDeviceType">The type of HID remote controller device.</param>
        /// <param name="deviceId">Optional stable device identifier (serial number). If null, type name will be used.</param>
        /// <param name="deviceInfo">Optional device info from the PC client.</param>
        public HidRemoteDevice(
            string name,
            HidDeviceType hidDeviceType,
            string deviceId = null,
            IDeviceInfo deviceInfo = null)
        {
            Name = name;
            HidDeviceType = hidDeviceType;
            // Kept null when no serial is known; GetDeviceId supplies the type-name fallback
            // instead of storing it here.
            DeviceId = deviceId; // Store serial number (or null if not available)
            DeviceInfo = deviceInfo;
            // The configuration is registered under the raw DeviceId, so a null id here is keyed
            // by type alone; every later lookup passes the same raw DeviceId to stay on that
            // entry.
            HidRemoteControlConfiguration.AddDeviceConfiguration(HidDeviceType, DeviceId);
        }

        /// <summary>
        /// Retrieves the current binding data for the specified remote control action.
        /// </summary>
        /// <param name="action">The remote control action to retrieve binding information for.</param>
        /// <returns>The binding data containing the current input path for the specified action on this device.</returns>
        public IRemoteControlBindingData GetBindingData(RemoteControlUiAction action)
        {
            // Lookups use the type plus the raw DeviceId, matching the key the constructor
            // registered.
            return HidRemoteControlConfiguration.GetBindingData(HidDeviceType, action, DeviceId);
        }

        /// <summary>
        /// Removes the input binding for the specified remote control action.
        /// </summary>
        /// <param name="actionType">The remote control action whose binding should be removed.</param>
        /// <returns>True if the binding was successfully removed; otherwise, false.</returns>
        public bool RemoveBinding(RemoteControlUiAction actionType)
        {
            return HidRemoteControlConfiguration.RemoveBinding(HidDeviceType, actionType, DeviceId);
        }

        /// <summary>
        /// Resets all input bindings for this device to their default values.
        /// </summary>
        public void ResetBindings()
        {
            // Resets only the entry for this type and DeviceId; other devices of the same type
            // with a different serial keep their bindings.
            HidRemoteControlConfiguration.ResetDevice(HidDeviceType, DeviceId);
        }

        /// <summary>
        /// Gets the stable identifier for this device.
        /// Returns the serial number if available, or falls back to the device type name.
        /// This is used for action mapping persistence.
        /// </summary>
        /// <returns>A stable device identifier string.</returns>
        public string GetDeviceId()
        {
            // With no serial, every device of the same type shares one id, so their persisted
            // mappings are shared too.
            return DeviceId ?? HidDeviceType.ToString();
        }
    }
}
