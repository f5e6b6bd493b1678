/*
 * Holds the device-information strings, any of which may be null, behind IDeviceInfoValue. It is
 * built from strings that are already decoded, so its raw data is an empty array, and it reports
 * success like every SuccessOnlyCharacteristicValue.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Sydenor.Backend.Device.Ble.Extension;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ble.Characteristic
{
    public class DeviceInfoValue : SuccessOnlyCharacteristicValue, IDeviceInfoValue
    {
        public string Manufacturer { get; }
        public string ModelNumber { get; }
        public string SerialNumber { get; }
        public string FwRevision { get; }
        public string HwRevision { get; }

        public DeviceInfoValue(Guid id, [AllowNull] string manufacturer, 
            [AllowNull] string modelNumber, [AllowNull] string serialNumber, 
            [AllowNull] string fwRevision, [AllowNull] string hwRevision) :
            base(id, Array.Empty<byte>())
        {
            Manufacturer = manufacturer;
            ModelNumber = modelNumber;
            SerialNumber = serialNumber;
            FwRevision = fwRevision;
            HwRevision = hwRevision;
        }
    }
}
