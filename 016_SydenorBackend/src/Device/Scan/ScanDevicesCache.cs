/*
 * Caches scan results by address string, creating a ScanDeviceCacheItem the first time an address
 * appears. ANT entries are keyed by their channel id's string, BLE ones by peripheral address,
 * Wahoo ones by MAC address, and connected info by its Address. Each Update returns the item's
 * merged result. The Dictionary is used with no locking.
 */
using System.Collections.Generic;
using Sydenor.Backend.Device.Ant.Scan;
using Sydenor.Backend.Device.Ble;
using Sydenor.Backend.Device.Ble.Scan;
using Sydenor.Backend.Device.WahooFtnp.Model;

namespace Sydenor.Backend.Device.Scan
{
    /// <summary>
    /// Cache of discovered devices.
    /// </summary>
    public class ScanDevicesCache
    {
        private readonly Dictionary<string, ScanDeviceCacheItem> items = new Dictionary<string, ScanDeviceCacheItem>();

        public DeviceInfo GetInfo(string address)
        {
            // An unknown address yields null and, unlike the update methods, adds no item.
            return this.items.GetValueOrDefault(address)?.Info;
        }

        public AntChannelInfo Update(AntChannelInfo advInfo)
        {
            return this.GetOrAdd(advInfo.ChannelId.ToString()).Update(advInfo);
        }

        public void ClearItems() => this.items.Clear();

        public BleAdvertisementInfo Update(BleAdvertisementInfo advInfo)
        {
            return this.GetOrAdd(advInfo.Peripheral.Address).Update(advInfo);
        }

        public WftnpAdvertisementInfo Update(WftnpAdvertisementInfo advInfo)
        {
            return this.GetOrAdd(advInfo.MacAddress).Update(advInfo);
        }

        public DeviceInfo Update(DeviceInfo connectedInfo)
        {
            return this.GetOrAdd(connectedInfo.Address).Update(connectedInfo);
        }

        /// <summary>
        /// An RSSI for an unseen address creates an item with a signal strength but no Info yet.
        /// </summary>
        public void UpdateRssi(string address, int rssi)
        {
            this.GetOrAdd(address).UpdateRssi(rssi);
        }

        public ScanDeviceCacheItem Get(string address)
        {
            return this.items.GetValueOrDefault(address);
        }

        private ScanDeviceCacheItem GetOrAdd(string address)
        {
            // A missing address gets a fresh, empty item that the caller then fills.
            if (!this.items.TryGetValue(address, out ScanDeviceCacheItem value))
            {
                return this.Add(address);
            }

            return value;
        }

        private ScanDeviceCacheItem Add(string address)
        {
            var item = new ScanDeviceCacheItem(address);
            this.items.Add(address, item);

            return item;
        }
    }
}
