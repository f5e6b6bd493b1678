/*
 * Builds anonymous log objects that share the Device, Service and Characteristic shape for device
 * infos, peripherals, services and characteristics. Levels that do not apply are set to empty
 * strings. The Device part holds the name and the address, the latter under Mac.
 */
using Sydenor.Backend.Device.Ble.HwInterface;

namespace Sydenor.Backend.Device.Logging
{
    /// <summary>
    /// Converting device related objects to log objects
    /// </summary>
    public static class DeviceLogFormatter
    {
        public static object ToLogObject(this DeviceInfo di) => new { Device = di.ToDeviceLogObject(), Service = string.Empty, Characteristic = string.Empty };

        public static object ToLogObject(this BlePeripheralInfo peripheral)
            => new { Device = peripheral.ToDeviceLogObject(), Service = string.Empty, Characteristic = string.Empty };

        /// <summary>
        /// A null service gives null Device and Service. A service with a null peripheral still
        /// gives a Device object, because the private helper is an extension method whose
        /// null-conditional reads turn its name and address into null.
        /// </summary>
        public static object ToLogObject(this BleServiceInfo service)
            => new { Device = service?.Peripheral.ToDeviceLogObject(), Service = service?.Id, Characteristic = string.Empty };

        /// <summary>
        /// Null propagates through every level, so a characteristic with no service still logs its
        /// own Id.
        /// </summary>
        public static object ToLogObject(this BleCharacteristicInfo characteristic)
            => new { Device = characteristic?.Peripheral?.ToDeviceLogObject(), Service = characteristic?.Service?.Id, Characteristic = characteristic?.Id };

        private static object ToDeviceLogObject(this DeviceInfo info) => new { Name = info?.Name, Mac = info?.Address };

        private static object ToDeviceLogObject(this BlePeripheralInfo info) => new { Name = info?.Name, Mac = info?.Address };
    }
}
