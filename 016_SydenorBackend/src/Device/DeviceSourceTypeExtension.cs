/*
 * Converts DeviceSourceType flag values into analytics strings and into the SydenorAttribute each
 * source needs. A combined value is split into single declared values, each is mapped on its own,
 * and the analytics names are joined with commas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device
{
    public static class DeviceSourceTypeExtension
    {
        public const string DeviceSourceTypeCyclingCadenceGaName = "cycling-cadence";
        public const string DeviceSourceTypeHeartRateGaName = "heart-rate";
        public const string DeviceSourceTypeCyclingPowerGaName = "cycling-power";
        public const string DeviceSourceTypeCyclingSpeedToPowerGaName = "cycling-speed-to-power";
        public const string DeviceSourceTypeCyclingControllableGaName = "cycling-controllable";

        public const string DeviceSourceTypeRemoteControlName = "remote-control";
        
        public static string ToAnalyticsValue(this DeviceSourceType thiz)
        {
            // For example, CyclingPower | HeartRate gives the two names "cycling-power" and
            // "heart-rate" joined by a comma, in the order EnumUtils returns the values; None
            // gives an empty string.
            return string.Join(",", thiz.ToAnalyticsValueList()); 
        }

        public static IEnumerable<DeviceSourceType> ToSingleValueList(this DeviceSourceType thiz)
        {
            // Keeps every declared value whose bits are all set in thiz, combined members too if
            // the enum declares any. None is excluded because HasFlag with a zero value is always
            // true.
            return EnumUtils<DeviceSourceType>.GetValues().Where(eValue =>thiz.HasFlag(eValue) && eValue != DeviceSourceType.None).ToList();
        }

        internal  static IEnumerable<string> ToAnalyticsValueList(this DeviceSourceType value)
        {
            // Values that ToSingleAnalyticsValue maps to an empty string are dropped, so no empty
            // entries or stray commas reach the joined string.
            return value.ToSingleValueList().Select(st => st.ToSingleAnalyticsValue()).Where(s => !string.IsNullOrEmpty(s)).ToList();
        }
        
        /// <summary>
        /// Handles only single values; None, combined flags or unlisted members yield an empty
        /// string rather than throwing.
        /// </summary>
        public static string ToSingleAnalyticsValue(this DeviceSourceType type)
        {
            return type switch
            {
                DeviceSourceType.CyclingCadence => DeviceSourceTypeCyclingCadenceGaName,
                DeviceSourceType.HeartRate => DeviceSourceTypeHeartRateGaName,
                DeviceSourceType.CyclingPower => DeviceSourceTypeCyclingPowerGaName,
                DeviceSourceType.CyclingSpeedToPower => DeviceSourceTypeCyclingSpeedToPowerGaName,
                DeviceSourceType.CyclingControllable => DeviceSourceTypeCyclingControllableGaName,
                DeviceSourceType.RemoteControl => DeviceSourceTypeRemoteControlName,
                _ => string.Empty
            };
        }
        /// <summary>
        /// Expects one value, such as one item from ToSingleValueList. CyclingControllable and
        /// RemoteControl need no reading and map to SydenorAttribute.None, while None, combined
        /// flags or unlisted members throw ArgumentOutOfRangeException.
        /// </summary>
        public static SydenorAttribute RequiredAttribute(this DeviceSourceType type)
        {
            return type switch
            {
                DeviceSourceType.CyclingPower => SydenorAttribute.Power,
                DeviceSourceType.CyclingSpeedToPower => SydenorAttribute.Speed,
                DeviceSourceType.HeartRate => SydenorAttribute.HeartRate,
                DeviceSourceType.CyclingCadence => SydenorAttribute.Cadence,
                DeviceSourceType.CyclingControllable => SydenorAttribute.None,
                DeviceSourceType.RemoteControl => SydenorAttribute.None,
                _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
            };
        }
    }
}
