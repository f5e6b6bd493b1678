/*
 * Reads the capabilities page, taking the maximum resistance from bytes 5 and 6 and the capability
 * flags from byte 7.
 */
using System;

namespace Sydenor.Backend.Device.Ant.FitnessEquipment
{
	public class FeCapabilitiesPageValue : BaseFePageValue
	{
		private const ushort InvalidResistanceValue = 0xFFFF;

		public FeCapabilitiesFlags Capabilities { get; }

		public int? MaxResistanceNewtons { get; }

		public FeCapabilitiesPageValue(byte[] data) : base(data)
		{
			CheckPage(FePage.FeCapabilitiesPage0X36);

			var maxResistanceNewtons = BitConverter.ToUInt16(data, 5);
			// 0xFFFF means the value is not reported, so the property stays null.
			if (maxResistanceNewtons != InvalidResistanceValue)
			{
				MaxResistanceNewtons = maxResistanceNewtons;
			}

			Capabilities = (FeCapabilitiesFlags)data[7];
		}
	}
}
