/*
 * Turns the device-information fields of one device into display strings. Each text getter reads
 * the field at call time and shows "N/A" when it is null, while the battery getter returns null
 * when no level is known.
 */
using System;
using Sydenor.Backend.Device;
using Sydenor.Backend.Translation;
using static Sydenor.Backend.Utils.Units;
using PeldaRia.Utils.Formatters;

namespace Sydenor.UI.Device
{
    public class DeviceInfoFormatter
    {
        readonly BaseDevice device;

        /// <summary>
        /// Throws ArgumentException rather than ArgumentNullException when device is null, so every
        /// getter can read device.DeviceInfo without its own null check.
        /// </summary>
        public DeviceInfoFormatter(BaseDevice device)
        {
            this.device = device ?? throw new ArgumentException("Device can not be null");
        }

        /// <summary>
        /// Returns null, not "N/A", when BatteryLevel has no value, so a caller can tell "unknown"
        /// apart from a formatted percentage.
        /// </summary>
        public string GetBatteryStatus()
        {
            if (device.DeviceInfo.BatteryLevel.HasValue)
                return PercentFormatter.Format(device.DeviceInfo.BatteryLevel.Value);
            
            return null;
        }

        public string GetManufacturer()
        {
            return device.DeviceInfo.Manufacturer ?? "N/A";
        }

        public string GetFwRevision()
        {
            return device.DeviceInfo.FwRevision ?? "N/A";
        }

        public string GetSwRevision()
        {
            return device.DeviceInfo.SwRevision ?? "N/A";
        }
        
        public string GetHwRevision()
        {
            return device.DeviceInfo.HwRevision ?? "N/A";
        }

        public string GetSerial()
        {
            return device.DeviceInfo.SerialNumber ?? "N/A";
        }
        
        public string GetModel()
        {
            return device.DeviceInfo.ModelNumber ?? "N/A";
        }

        public string GetLocation()
        {
            return device.DeviceInfo.Location ?? "N/A";
        }
    }
}
