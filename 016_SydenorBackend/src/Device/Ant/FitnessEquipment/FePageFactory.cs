/*
 * Turns a received fitness-equipment payload into a page object, chosen by its first byte. Pages
 * that have a reader get one. Recognised pages without a reader, including the write-only control
 * pages and the manufacturer-specific pages, give null, so callers must handle null. Manufacturer
 * and product pages go to the shared ANT+ common-page parser. A page byte that matches no case
 * throws ArgumentException.
 */
using System;

using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ant.FitnessEquipment
{
	public static class FePageFactory
	{
		public static BaseAntPlusPageValue ParsePage(byte[] data)
		{
			// The page number is read from byte 0, so an empty array throws
			// IndexOutOfRangeException here.
			FePage page = BaseFePageValue.ParsePageType(data[0]);

			switch (page)
			{
				case FePage.GeneralFeData0X10:
					return new GeneralFeDataPageValue(data);
				case FePage.GeneralSettingsPage0X11:
					return new GeneralSettingsFePageValue(data);
				case FePage.GeneralMetabolicPage0X12:
					return null;
				case FePage.SpecificTreadmillPage0X13:
				case FePage.SpecificEllipticalPage0X14:
				case FePage.SpecificRowerPage0X16:
				case FePage.SpecificClimberPage0X17:
				case FePage.SpecificNordicSkierPage0X18:
					return null;

				// specific for trainers
				case FePage.LegacyStationaryBike0X15:
					return new LegacyStationaryBikeFePageValue(data);
				case FePage.SpecificTrainerBikePage0X19:
					return new BikeTrainerFePageValue(data);
				case FePage.SpecificTrainerTorque0X1A:
					return new TrainerTorqueFePageValue(data);

				// Fitness Equipment Control Pages (Write to device only)
				case FePage.BasicResistanceControlPage0X30:
					return null;
				case FePage.TargetPowerControlPage0X31:
					return null;
				case FePage.WindResistanceControlPage0X32:
					return null;
				case FePage.TrackResistanceControlPage0X33:
					return null;

				// Fitness Equipment Requested Response Pages
				case FePage.FeCapabilitiesPage0X36:
					return new FeCapabilitiesPageValue(data);
				case FePage.FeUserConfiguration0X37:
					return null;
				case FePage.CommandStatusResponse0X47:
					return new CommandStatusFePageValue(data);

				// Universal Common Pages
				case FePage.ManufacturerIdentification0X50:
				case FePage.ProductInformation0X51:
					// These two pages are decoded as ANT+ common pages tagged with the
					// fitness-equipment device type.
					return AntPlusPageFactory.ParseAntPlusCommonPage(AntDeviceType.FitnessEquipment, data);

				case FePage.ManufacturerSpecific0xF0:
				case FePage.ManufacturerSpecific0xF1:
				case FePage.ManufacturerSpecific0xF2:
				case FePage.ManufacturerSpecific0xF3:
				case FePage.ManufacturerSpecific0xF4:
				case FePage.ManufacturerSpecific0xF5:
				case FePage.ManufacturerSpecific0xF6:
				case FePage.ManufacturerSpecific0xF7:
				case FePage.ManufacturerSpecific0xF8:
				case FePage.ManufacturerSpecific0xF9:
				case FePage.ManufacturerSpecific0xFA:
				case FePage.ManufacturerSpecific0xFB:
				case FePage.ManufacturerSpecific0xFC:
				case FePage.ManufacturerSpecific0xFD:
				case FePage.ManufacturerSpecific0xFE:
				case FePage.ManufacturerSpecific0xFF:
					return null;
			}

			// This is reached only when no case matched, since every matched case returns.
			throw new ArgumentException($"Unhandled {nameof(FePage)}: {page}");
		}
	}
}
