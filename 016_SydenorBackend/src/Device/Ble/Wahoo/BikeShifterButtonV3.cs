/*
 * Parses a shifter-button notification: bytes 0 and 1 form a flags word read with BitConverter in
 * the platform's byte order, and a nonzero flags word means the remaining bytes hold a
 * ButtonsInfoV3 block.
 */
using System;
using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Ble.Extension;

namespace Sydenor.Backend.Device.Ble.Wahoo
{
	public class BikeShifterButtonV3 : SuccessOnlyCharacteristicValue
	{
		public WahooBikeShifterButtonV3Flags Flags { get; }

		public ButtonsInfoV3 Buttons { get; }

		public BikeShifterButtonV3(byte[] data)
			: base(BleApi.Characteristics.WahooBikeShifterButtonCharacteristic, data)
		{
			if (data == null || data.Length < 2)
			{
				throw new ArgumentOutOfRangeException("data", "Data length must be greater than or equal to 2");
			}
			Flags = (WahooBikeShifterButtonV3Flags)BitConverter.ToUInt16(data, 0);
			Buttons = default(ButtonsInfoV3);
			if (Flags != 0)
			{
				// Nonzero flags therefore need at least 18 bytes in total, or the ButtonsInfoV3
				// constructor throws.
				byte[] subArray = data[2..];
				Buttons = new ButtonsInfoV3(subArray);
			}
		}

		public bool HasButtonsInfo()
		{
			if (Flags != 0)
			{
				return Buttons != default(ButtonsInfoV3);
			}
			return false;
		}
	}
}
