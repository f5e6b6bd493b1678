using System;
using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Commands;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ble.Cycplus
{
	// Parsed button state bytes
	public enum CycplusButtonState : byte
	{
		Released = 0x00,
		Pressed = 0x01,
		LongPressed = 0x02,
		DoublePressed = 0x03,
		SingleClick = 0x04,
		Unknown = 0xFF
	}

	public class CycplusBc2Value : SuccessOnlyCharacteristicValue
	{

		private const byte ProtocolId = 0x02;      // Protocol ID for button notifications
		private const byte DataLength = 0x06;      // Fixed length for notification frame
		private const int FrameLength = 14;        // Total fixed notification frame length
		private const byte BatteryMax = 100;       // Cap battery value regardless of raw data

		public CycplusButtonState PlusButtonState { get; }
		public CycplusButtonState MinusButtonState { get; }
		public byte PlusEventCounter { get; }
		public byte MinusEventCounter { get; }
		public byte BatteryLevel { get; }

		public CycplusBc2Value(byte[] data)
			: base(BleApi.Characteristics.CycplusBc2Rx, data)
		{
			// The frame is exactly 14 bytes: a 4-byte header, the ID, the length, 6 data bytes,
			// and a 2-byte big-endian checksum.
			if (data == null || data.Length != FrameLength)
			{
				throw new ArgumentException("Invalid frame length");
			}
			// Verify header
			if (data[0] != 0xFE || data[1] != 0xEF || data[2] != 0xFF || data[3] != 0xEE)
			{
				throw new ArgumentException("Invalid magic bytes");
			}
			// Check ID - must be 0x02 for button events
			if (data[4] != ProtocolId || data[5] != DataLength)
			{
				throw new ArgumentException("Invalid protocol ID 0x02 or data length 0x06");
			}
			// Parse CRC (bytes 12-13)
			ushort sum = DataLength;
			// Sum bytes 6-11 (button states, event counters, battery)
			for (int i = 6; i <= 11; i++)
			{
				sum += data[i];
			}
			ushort receivedCrc = (ushort)((data[12] << 8) | data[13]);
			if (receivedCrc != sum)
			{
				throw new ArgumentException($"CRC mismatch. Expected: 0x{sum:X4}, Got: 0x{receivedCrc:X4}");
			}
			// Parse button states
			PlusButtonState = MapButtonState(data[6]);
			MinusButtonState = MapButtonState(data[7]);
			// Parse event counters
			PlusEventCounter = data[8];
			MinusEventCounter = data[9];
			// Parse battery (cap to BatteryMax)
			BatteryLevel = Math.Min(data[10], BatteryMax);
		}
		private static CycplusButtonState MapButtonState(byte value)
		{
			// Raw values 0..5 are cast directly. 5 has no named member, and anything above 5
			// becomes Unknown.
			if (value <= 0x05)
			{
				return (CycplusButtonState)value;
			}

			return CycplusButtonState.Unknown;
		}
	}
}
