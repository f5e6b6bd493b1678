/*
 * An immutable snapshot of one BLE advertisement: peripheral, RSSI, connectability, service UUIDs,
 * manufacturer data and per-service data. Later advertisements from the same peripheral can be
 * folded into it. Merge returns a new instance and does not change either input, though the new
 * instance can share a service list or a data array with an input. CreateDeviceInfo hands this
 * snapshot to BleDeviceInfoHelper to build the device record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using Sydenor.Backend.Device.Ble.HwInterface;
using Sydenor.Backend.Device.Scan;
using Sydenor.Backend.Settings;
using PeldaRia.Logging;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ble.Scan
{
    public class BleAdvertisementInfo : IBleServiceAdvertisementInfo
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        private readonly List<Guid> services;
        private readonly IReadOnlyDictionary<Guid, byte[]> serviceData;

        /// <summary>
        /// Debug logging needs both NLog debug level and the BLE adapter debug setting.
        /// </summary>
        private static bool Debug => Log.IsDebugEnabled && AppConfig.Devices.DebugBleAdapter;

        public BlePeripheralInfo Peripheral { get; }
        public bool Connectible { get; }
        public byte[] ManufactureData { get; }
        public int Rssi { get; }

        public BleAdvertisementInfo(
            BlePeripheralInfo peripheral,
            int rssi,
            bool connectible,
            List<Guid> services,
            byte[] manufactureData,
            IReadOnlyDictionary<Guid, byte[]> serviceData = null)
        {
            Peripheral = peripheral;
            Rssi = rssi;
            Connectible = connectible;
            this.services = services;
            ManufactureData = manufactureData;
            this.serviceData = serviceData;
        }

        public DeviceInfo CreateDeviceInfo()
        {
            return BleDeviceInfoHelper.CreateFromAdvInfo(this);
        }

        public IReadOnlyList<Guid> Services => services;
        public IReadOnlyDictionary<Guid, byte[]> ServiceData => this.serviceData;

        public string AdvName => Peripheral?.Name;

        /// <summary>
        /// Rules for merging. The newer RSSI and peripheral are used. The instance is connectible
        /// if either input is. Service lists are combined as a union. The newer manufacturer data
        /// wins unless it is null. Service data is merged key by key, with newer entries winning.
        /// </summary>
        public IAdvertisementInfo Merge(IAdvertisementInfo newInfo)
        {
            if (newInfo == null)
                return this;

            // An advertisement of another type is ignored, and this instance is returned
            // unchanged.
            if (!(newInfo is BleAdvertisementInfo newBleInfo))
            {
                if (Debug)
                    Log.Debug("Wrong type of adv info, should be: {ExpectedType}, is: {CurrentType}", nameof(BleAdvertisementInfo), newInfo.GetType().Name);

                return this;
            }

            // Merging advertisements from different peripherals throws. This call also needs this
            // instance's Peripheral to be non-null.
            if (!Peripheral.Equals(newBleInfo.Peripheral))
                throw new InvalidOperationException(
                    "To be able to merge BleAdvertisementInfo, both object must have same Peripheral property");

            bool connectable = Connectible || newBleInfo.Connectible;

            List<Guid> ble_services = services;
            if (newBleInfo.services != null)
                ble_services = services == null ? newBleInfo.services : services.Union(newBleInfo.services).ToList();

            byte[] manufacturecData = newBleInfo.ManufactureData ?? ManufactureData;

            IReadOnlyDictionary<Guid, byte[]> servicedData = MergeServiceData(serviceData, newBleInfo.serviceData);

            return new BleAdvertisementInfo(
                newBleInfo.Peripheral,
                newInfo.Rssi,
                connectable,
                ble_services,
                manufacturecData,
                servicedData
            );
        }

        /// <summary>
        /// Returns null only when both inputs are null or empty. Otherwise it copies the current
        /// entries into a new dictionary and then lets the newer entries overwrite them. Worked
        /// example: {A:1,B:2} merged with {B:9} gives {A:1,B:9}.
        /// </summary>
        private static IReadOnlyDictionary<Guid, byte[]> MergeServiceData(IReadOnlyDictionary<Guid, byte[]> current, IReadOnlyDictionary<Guid, byte[]> newer)
        {
            if ((current == null || current.Count == 0) && (newer == null || newer.Count == 0))
                return null;

            var result = new Dictionary<Guid, byte[]>();
            if(current != null)
                foreach(var c in current)
                    result[c.Key] = c.Value;

            if (newer != null)
                foreach (var n in newer)
                    result[n.Key] = n.Value;

            return result;
        }

        /// <summary>
        /// Static form that accepts a null current value and returns newInfo unchanged in that
        /// case.
        /// </summary>
        public static BleAdvertisementInfo Merge(BleAdvertisementInfo current, BleAdvertisementInfo newInfo)
        {
            if (current == null)
                return newInfo;

            return (BleAdvertisementInfo)current.Merge(newInfo);
        }

        /// <summary>
        /// A null service list or null service data prints as "&lt;null&gt;". The service data part
        /// lists only its keys.
        /// </summary>
        public override string ToString()
        {
            return $"Connectible: {Connectible}" +
                   $", rssi: {Rssi}" +
                   $", {Services?.Let(s => string.Join(",", s)) ?? "<null>"}" +
                   $", {ManufactureData?.ToHexString()}" +
                   $", serviceData: {serviceData?.Let(d => string.Join(",", d.Keys)) ?? "<null>"}"
                ;
        }
    }
}
