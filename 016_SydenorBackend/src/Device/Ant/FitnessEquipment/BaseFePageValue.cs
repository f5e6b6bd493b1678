/*
 * Base for every parsed ANT+ fitness-equipment page. The constructor tags the data with the
 * fitness-equipment device type and takes the page number from byte 0. Subclass constructors call
 * CheckPage first, so a page handed to the wrong reader fails with ArgumentException. The two
 * range checks sort pages into FE data pages and manufacturer-specific pages.
 */
using System;

using PeldaRia.Maths;

namespace Sydenor.Backend.Device.Ant.FitnessEquipment
{
	public abstract class BaseFePageValue : BaseAntPlusPageValue
	{
		private const byte FirstFeDataPage = 0x03;
		private const byte LastFeDataPage = 0x2F;
		private const byte FirstManufacturerSpecificDataPage = 0xF0;
		private const byte LastManufacturerSpecificDataPage = 0xFF;

		/// <summary>
		/// Byte 7 carries the equipment state in its high nibble and page flags in its low nibble.
		/// </summary>
		protected const int StateByteIndex = 7;

		public FePage Page { get; }

		protected BaseFePageValue(byte[] data) : base(AntDeviceType.FitnessEquipment, data)
		{
			Page = ParsePageType(data[0]);
		}

		/// <summary>
		/// Any byte is cast without a check, so a page number the enum does not name comes through
		/// as an unnamed FePage value.
		/// </summary>
		public static FePage ParsePageType(byte b) => (FePage)b;

		protected void CheckPage(FePage page)
		{
			if (Page != page)
			{
				throw new ArgumentException($"Mismatching page reader used, page: {Page}, should be: {page}");
			}
		}

		public bool IsDataPage()
		{
			return ((byte)Page).InBounds(FirstFeDataPage, LastFeDataPage);
		}

		public bool IsManufacturerSpecificPage()
		{
			return ((byte)Page).InBounds(FirstManufacturerSpecificDataPage, LastManufacturerSpecificDataPage);
		}

		public override Commands.CommandResponseCode ToDeviceCommandResponseCode() => Commands.CommandResponseCode.Success;
	}
}
