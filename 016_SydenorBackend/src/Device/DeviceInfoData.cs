/*
 * Flat, serializable record of a DeviceInfo for storage, written by DeviceInfo.ToData and read
 * back by the DeviceInfoBuilder constructor that takes it. Collections use concrete arrays, a list
 * and a dictionary, and a null value means the field was never reported.
 */
using System;
using System.Collections.Generic;
using Sydenor.Backend.Device.Commands;

namespace Sydenor.Backend.Device
{
    [Serializable]
    public class DeviceInfoData
    {
        public ConnectionInterface Interface { get; set; }
        public string Address { get; set; }
        public string Manufacturer { get; set; }
        public string Name { get; set; }
        public byte[] ManufacturerData { get; set; }
        public CommandType SupportedCommands { get; set; }
        public List<SydenorAttribute> SupportedAttributes { get; set; }
        public int? BatteryLevel { get; set; }
        /// <summary>
        /// Four values in the order DeviceInfoBuilder.WithPnPId packs them: vendor id source,
        /// vendor id, product id, product version.
        /// </summary>
        public int[] PnPId { get; set; }
        public string Model { get; set; }
        public string SerialNumber { get; set; }
        public string FwRevision { get; set; }
        public string HwRevision { get; set; }
        public string SwRevision { get; set; }
        public string Location { get; set; }
        public DeviceSourceType SupportedSourceTypes { get; set; }
        public string[] BleServices { get; set; }
        /// <summary>
        /// The builder does not interpret the keys, and HasCharacteristic searches every value
        /// array whatever its key.
        /// </summary>
        public Dictionary<string, string[]> BleCharacteristics { get; set; }
        public string PhysicalAddress { get; set; }
        public string UnityInputDeviceInterfaceName { get; set; }
        public string UnityInputDeviceClass { get; set; }
        public string UnityInputDeviceCapabilities { get; set; }
    }
}
