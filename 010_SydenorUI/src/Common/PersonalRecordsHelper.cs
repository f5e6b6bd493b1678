/*
 * Turns personal record types and periods into display strings and icon resource paths for the UI.
 * FormatQuantity picks a formatter for each record type and passes the unit system only to the
 * climb and distance formatters. FormatPeriodType returns fixed uppercase labels, and GetIconPath
 * returns a Resources path. Both formatting methods throw ArgumentOutOfRangeException for values
 * they do not list, while GetIconPath falls back to the power icon.
 */
using System;
using Sydenor.Backend.PersonalRecords.Model;
using Sydenor.Backend.Utils;
using PeldaRia.Utils.Formatters;
using PeldaRia.Utils.Units;

namespace Sydenor.UI.Common
{
    public static class PersonalRecordsHelper
    {
        public static string FormatQuantity(double value, PersonalRecordType type, UnitSystem unitSystem)
        {
            switch (type)
            {
                case PersonalRecordType.ElevationGain:
                {
                    return Units.FormatClimb(value, unitSystem);
                }

                // Average and normalized power, in both their plain and Wkg variants, all go
                // through the same FormatPower call, which takes no unit system.
                case PersonalRecordType.MaxAveragePower:
                {
                    return Units.FormatPower(value);
                }

                case PersonalRecordType.Energy:
                {
                    // Energy is the only case that converts the stored value through UnitConverter
                    // before formatting; every other case formats the value as given.
                    double valueInKilojoules = UnitConverter.ConvertEnergy(value, Unit.Kilojoule, Unit.Joule);
                    return Units.FormatEnergy(valueInKilojoules);
                }

                case PersonalRecordType.Distance:
                {
                    return Units.FormatDistance(value, unitSystem);
                }

                case PersonalRecordType.MaxAveragePowerWkg:
                {
                    return Units.FormatPower(value);
                }

                case PersonalRecordType.MaxNormalizedPowerWkg:
                {
                    return Units.FormatPower(value);
                }

                case PersonalRecordType.MaxNormalizedPower:
                {
                    return Units.FormatPower(value);
                }

                default:
                {
                    // Any record type not listed above throws here instead of returning a string.
                    throw new ArgumentOutOfRangeException();
                }
            }
        }

        public static string FormatPeriodType(PersonalRecordPeriod type)
        {
            switch (type)
            {
                case PersonalRecordPeriod.AllTime:
                {
                    return "ALL-TIME";
                }

                case PersonalRecordPeriod.LastMonth:
                {
                    return "LAST MONTH";
                }

                default:
                {
                    throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// The Resources path of the record type's vector icon.
        /// </summary>
        public static string GetIconPath(PersonalRecordType type)
        {
            switch (type)
            {
                case PersonalRecordType.Distance:
                    return "Images/Vector/icon-distance";
                case PersonalRecordType.ElevationGain:
                    return "Images/Vector/icon-elevation";
                case PersonalRecordType.Energy:
                    return "Images/Vector/icon-fire";
                // Every power record type, and any other unlisted type, shares this icon.
                default:
                    return "Images/Vector/icon-power";
            }
        }
    }
}
