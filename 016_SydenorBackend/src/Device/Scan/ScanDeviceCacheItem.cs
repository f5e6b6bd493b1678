/*
 * Holds the latest scan state for one device address: merged advertisement, signal strength,
 * device info and when each last changed. Advertisements pile up in advInfo and rebuild Info from
 * the merged result. Once connected-device info has been stored, later advertisements still
 * refresh advInfo, RSSI and LastAdvUpdate, but leave Info and LastDeviceInfoUpdate as set from the
 * connection. Timestamps default to Clock.Now.
 */
using Sydenor.Backend.Device.Ble;
using Sydenor.Backend.Device.Ble.Scan;

using PeldaRia.Utils.Clocks;

using System;

namespace Sydenor.Backend.Device.Scan
{
    /// <summary>
    /// Device information and signal strength datetime
    /// </summary>
    public class ScanDeviceCacheItem
    {
        private IAdvertisementInfo advInfo;
        private bool fromConnectedDevice;


        public DeviceInfo Info { get; private set; }
        public string Address { get; }
        public SignalStrength SignalStrength { get; private set; }
        public TimeSpan LastAdvUpdate { get; private set; }
        public TimeSpan LastDeviceInfoUpdate { get; private set; }

        public ScanDeviceCacheItem(string address)
        {
            this.Address = address ?? throw new ArgumentNullException(nameof(address), "Input address info can not be null");
        }

        public TInfo Update<TInfo>(TInfo newAdvInfo, TimeSpan? timeStamp = null) where TInfo : IAdvertisementInfo
        {
            this.LastAdvUpdate = timeStamp ?? Clock.Now;

            // The first advertisement is stored as given, and later ones are merged into it. The
            // return casts the accumulated value back to TInfo, so a merge that yields another
            // type throws InvalidCastException.
            this.advInfo = advInfo == null
                ? (IAdvertisementInfo)newAdvInfo
                : (IAdvertisementInfo)this.advInfo.Merge(newAdvInfo);

            //Update signal strength
            this.UpdateRssi(newAdvInfo.Rssi, this.LastAdvUpdate);

            // The flag is never cleared, so one connected update freezes Info against
            // advertisements for the life of this item.
            if (fromConnectedDevice)
            {
                return (TInfo)this.advInfo;
            }

            this.LastDeviceInfoUpdate = this.LastAdvUpdate;

            // Service advertisements first reconcile stale Zwift sources of the known info before merging.
            var serviceAdv = this.advInfo as IBleServiceAdvertisementInfo;
            // Stale sources are reconciled on the previous Info before it is merged with info
            // built from the whole accumulated advertisement.
            DeviceInfo deviceInfo = serviceAdv != null ? BleDeviceInfoHelper.ReconcileStaleZwiftSources(this.Info, serviceAdv) : this.Info;
            this.Info = DeviceInfo.Merge(deviceInfo, this.advInfo.CreateDeviceInfo());

            return (TInfo)this.advInfo;
        }

        public DeviceInfo Update(DeviceInfo connectedInfo, TimeSpan? timeStamp = null)
        {
            this.fromConnectedDevice = true; //Service advertisement can not give such info
            this.LastDeviceInfoUpdate = timeStamp ?? Clock.Now;

            //Update device
            return this.Info = connectedInfo;
        }

        /// <summary>
        /// Update calls this with the advertisement's timestamp, so the advertisement and
        /// signal-strength times match.
        /// </summary>
        public void UpdateRssi(int rssi, TimeSpan? timeStamp = null)
        {
            this.SignalStrength = new SignalStrength(rssi, timeStamp ?? Clock.Now);
        }
    }
}
