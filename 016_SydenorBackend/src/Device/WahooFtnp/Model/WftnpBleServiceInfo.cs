/*
 * BLE service description for WFTNP peripherals, with no extra state.
 */
using System;
using Sydenor.Backend.Device.Ble.HwInterface;

namespace Sydenor.Backend.Device.WahooFtnp.Model {
    public class WftnpBleServiceInfo : BleServiceInfo
	{
		public WftnpBleServiceInfo(Guid id, BlePeripheralInfo peripheral) : base(id, peripheral)
		{
		}
	}
}
