/*
 * BLE characteristic description for devices reached over WFTNP; it adds nothing to the base
 * class.
 */
using System;
using Sydenor.Backend.Device.Ble.HwInterface;

namespace Sydenor.Backend.Device.WahooFtnp.Model
{
	public class WftnpBleCharacteristicInfo : BleCharacteristicInfo
	{
		public WftnpBleCharacteristicInfo(Guid id, BleServiceInfo service, BleCharacteristicProperties properties)
			: base(id, service, properties)
		{
		}
	}
}
