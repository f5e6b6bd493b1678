/*
 * Bridges backend sample attributes to UI formatting. ToUiAttribute maps the four live sensor
 * attributes to UI attributes and everything else to None. The three Format methods then switch on
 * the UI attribute and delegate to the backend unit formatters, returning split parts, a single
 * value string or just the unit label. Each takes a unit system that defaults to metric, and only
 * speed and distance consult it. None gives null or all-null results, while attributes a method
 * does not list throw ArgumentOutOfRangeException, so callers filter first, as the device view
 * controller does.
 */
using Sydenor.UI.UIToolkit.Training;
using System;
using Sydenor.Backend;
using PeldaRia.UI.Controller;
using Sydenor.Backend.Device;
using PeldaRia.UI;
using Sydenor.Backend.Device.Trainers;
using Sydenor.Backend.Device.Tire;

namespace Sydenor.UI.Device
{
    public static class UiSydenorAttributeExtension
    {
        /// <summary>
        /// Any attribute other than heart rate, cadence, speed and power becomes None, which the
        /// controller uses to drop it from display.
        /// </summary>
        public static UiSydenorAttribute ToUiAttribute(this SydenorAttribute attribute)
        {
            switch (attribute)
            {
                case SydenorAttribute.HeartRate:
                    return UiSydenorAttribute.HeartRate;
                case SydenorAttribute.Cadence:
                    return UiSydenorAttribute.Cadence;
                case SydenorAttribute.Speed:
                    return UiSydenorAttribute.Speed;
                case SydenorAttribute.Power:
                    return UiSydenorAttribute.Power;
                default:
                    return UiSydenorAttribute.None;
            }
        }

        /// <summary>
        /// The returned parts are passed whole to one slot of the view through SetValueUnits.
        /// </summary>
        public static string[] FormatAttributeParts(this UiSydenorAttribute attribute, double value, global::PeldaRia.Utils.Units.UnitSystem unitSystem = global::PeldaRia.Utils.Units.UnitSystem.Metric)
        {
            switch (attribute)
            {
                case UiSydenorAttribute.None:
                    // Two null entries keep the same array shape that the other cases return.
                    return new string[2];
                case UiSydenorAttribute.HeartRate:
                    return Backend.Utils.Units.FormatHeartRateParts(value).ToArray();
                case UiSydenorAttribute.Cadence:
                    return Backend.Utils.Units.FormatCadenceParts(value).ToArray();
                case UiSydenorAttribute.Speed:
                    // Speed is the only case here that consults the unit system.
                    return Backend.Utils.Units.FormatSpeedParts(value, unitSystem, 1).ToArray();
                case UiSydenorAttribute.Power:
                    return Backend.Utils.Units.FormatPowerParts(value).ToArray();
              
                case UiSydenorAttribute.PowerZone:
                case UiSydenorAttribute.HeartRateZone:
                    // Zones are truncated to int, so 3.9 formats as zone 3.
                    return Backend.Utils.Units.FormatZoneParts((int)value).ToArray();
                case UiSydenorAttribute.Ftp:
                    return Backend.Utils.Units.FormatFtpParts(value).ToArray();
                case UiSydenorAttribute.Slope:
                    return Backend.Utils.Units.FormatSlopeParts(value, false).ToArray();
                case UiSydenorAttribute.Distance:
                default:
                    // Distance, WKG and any other unlisted value throw here; FormatAttributeValue
                    // handles both.
                    throw new ArgumentOutOfRangeException(nameof(attribute), attribute, null);
            }
        }

        public static string FormatAttributeValue(this UiSydenorAttribute attribute, double value, global::PeldaRia.Utils.Units.UnitSystem unitSystem = global::PeldaRia.Utils.Units.UnitSystem.Metric)
        {
            switch (attribute)
            {
                case UiSydenorAttribute.None:
                    return null;
                case UiSydenorAttribute.HeartRate:
                    return Backend.Utils.Units.FormatHeartRateValue(value);
                case UiSydenorAttribute.Cadence:
                    return Backend.Utils.Units.FormatCadenceValue(value);
                case UiSydenorAttribute.Speed:
                    return Backend.Utils.Units.FormatSpeedValue(value, unitSystem);
                case UiSydenorAttribute.Power:
                    return Backend.Utils.Units.FormatPowerValue(value);
                case UiSydenorAttribute.PowerZone:
                case UiSydenorAttribute.HeartRateZone:
                    return Backend.Utils.Units.FormatZone((int)value);
                case UiSydenorAttribute.Ftp:
                    return Backend.Utils.Units.FormatFtpValue(value);
                case UiSydenorAttribute.WKG:
                    return Backend.Utils.Units.FormatWkgValue(value);
                case UiSydenorAttribute.Slope:
                    return Backend.Utils.Units.FormatSlope(value);
                case UiSydenorAttribute.Distance:
                    // Only the first element of the distance tuple is returned.
                    return Backend.Utils.Units.FormatDistanceParts(value, unitSystem, null, false).Item1;
                default:
                    throw new ArgumentOutOfRangeException(nameof(attribute), attribute, null);
            }
        }

        public static string FormatAttributeUnit(this UiSydenorAttribute attribute, global::PeldaRia.Utils.Units.UnitSystem unitSystem = global::PeldaRia.Utils.Units.UnitSystem.Metric)
        {
            switch (attribute)
            {
                case UiSydenorAttribute.None:
                    return null;
                case UiSydenorAttribute.HeartRate:
                    return global::PeldaRia.Utils.Formatters.UnitFormatter.FormatUnit(global::PeldaRia.Utils.Units.Unit.BeatsPerMinute);
                case UiSydenorAttribute.Cadence:
                    return global::PeldaRia.Utils.Formatters.UnitFormatter.FormatUnit(global::PeldaRia.Utils.Units.Unit.RevolutionsPerMinute);
                case UiSydenorAttribute.Speed:
                    // Metric gives kilometres per hour; any other unit system gives miles per
                    // hour.
                    return global::PeldaRia.Utils.Formatters.UnitFormatter.FormatUnit(unitSystem == global::PeldaRia.Utils.Units.UnitSystem.Metric ? global::PeldaRia.Utils.Units.Unit.KilometersPerHour : global::PeldaRia.Utils.Units.Unit.MilesPerHour);
                case UiSydenorAttribute.Power:
                    return global::PeldaRia.Utils.Formatters.UnitFormatter.FormatUnit(global::PeldaRia.Utils.Units.Unit.Watt);
                case UiSydenorAttribute.PowerZone:
                case UiSydenorAttribute.HeartRateZone:
                    return global::PeldaRia.Utils.Formatters.UnitFormatter.FormatUnit(global::PeldaRia.Utils.Units.Unit.Zone);
                case UiSydenorAttribute.Ftp:
                    return global::PeldaRia.Utils.Formatters.UnitFormatter.FormatUnit(global::PeldaRia.Utils.Units.Unit.Watt);
                case UiSydenorAttribute.Slope:
                    return global::PeldaRia.Utils.Formatters.UnitFormatter.FormatUnit(global::PeldaRia.Utils.Units.Unit.Watt);
                // Distance, WKG and any other unlisted value have no unit here and throw.
                case UiSydenorAttribute.Distance:
                default:
                    throw new ArgumentOutOfRangeException(nameof(attribute), attribute, null);
            }
        }
    }
}
