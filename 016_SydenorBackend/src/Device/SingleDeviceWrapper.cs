/*
 * Wraps exactly one device. Status, capabilities, commands, name, signal strength and device info
 * are all forwarded to it, so a subclass overrides only what it needs to change. The inherited
 * setters for device info, connection status and signal strength throw, since those values are
 * read from the wrapped device.
 */
using System;
using System.Collections.Generic;
using Sydenor.Backend.Device.Commands;

namespace Sydenor.Backend.Device
{
    /// <summary>
    /// Base wrapper class for devices communicating 1 to 1.
    /// </summary>
    public abstract class SingleDeviceWrapper : WrapperDevice
    {
        /// <summary>
        /// The base receives a one-element list holding this device and uses the device's own
        /// settings.
        /// </summary>
        protected SingleDeviceWrapper(BaseDevice device) : base(new List<BaseDevice>() { device }, device.Settings)
        {
            Device = device ?? throw new ArgumentException("Device can not be null");
        }

        public BaseDevice Device { get; }

        /// <summary>
        /// Hides the base DeviceInfo with new, so code typed as the base class still reads the base
        /// property, not this one.
        /// </summary>
        public new DeviceInfo DeviceInfo
        {
            get { return Device.DeviceInfo; }
            protected set { throw new NotSupportedException(); }
        }

        public override DeviceConnectionStatus ConnectionStatus {
            get { return Device.ConnectionStatus; }
            protected set { throw new NotSupportedException(); }
        }

        public override bool IsConnected {
            get { return Device.IsConnected; }
        }

        public override CommandType SupportedCommands {
            get { return Device.SupportedCommands; }
        }

        public override bool SupportsCapability(DeviceCapability capability)
        {
            return Device.SupportsCapability(capability);
        }

        public override bool SendCommand(Commands.Command command)
        {
            return Device.SendCommand(command);
        }

        /// <summary>
        /// Reads through the hiding DeviceInfo above, which is the wrapped device's info.
        /// </summary>
        public override DeviceSourceType SupportedSourceTypes {
            get { return DeviceInfo.SupportedSourceTypes; }
        }

        public override string Name {
            get { return Device.Name; }
        }
        public override SignalStrength SignalStrength
        {
            get { return Device.SignalStrength; }
            internal set{ throw new NotSupportedException(); }
        }

    }
}
