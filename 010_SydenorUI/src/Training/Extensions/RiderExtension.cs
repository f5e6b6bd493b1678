/*
 * Turns a rider's live readings into the values shown for UI attributes, and picks a colour for a
 * networked rider from its ride mode. For a RealRider, the two zone attributes go through the
 * private zone helpers, which need the user's zone tables. Every other attribute falls through to
 * the SydenorRider overload, which maps each UI attribute onto a backend attribute and reports
 * whether the rider supports it. FTP percentage and watts per kilogram are derived from the Power
 * reading, and NaN marks any value that cannot be computed.
 */
using System;
using Sydenor.Backend;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.User.Model;
using Consts = Sydenor.UI.Common.Consts;
using Sydenor.UI.Device;
using UnityEngine;

namespace Sydenor.UI.Training.Extensions
{
    public static class RiderExtension
    {
        /// <summary>
        /// HeartRateZone and PowerZone need userZones. Other attributes are passed to the base
        /// overload, which ignores zones.
        /// </summary>
        public static double GetCurrentValue(this RealRider rider, UiSydenorAttribute attribute, IUserZonesContainer userZones, out bool support)
        {
            // Zone attributes are split off here because only this overload receives the zone
            // tables; the two-argument overload returns NaN with support false for them.
            switch (attribute)
            {
                case UiSydenorAttribute.HeartRate:
                case UiSydenorAttribute.Cadence:
                case UiSydenorAttribute.Speed:
                case UiSydenorAttribute.Distance:
                case UiSydenorAttribute.Power:
                case UiSydenorAttribute.Ftp:
                case UiSydenorAttribute.WKG:
                    return rider.GetCurrentValue(attribute, out support);
                case UiSydenorAttribute.HeartRateZone:
                    return rider.GetHeartRateZoneOrThrow(userZones, out support);
                case UiSydenorAttribute.PowerZone:
                    return rider.GetPowerZoneOrThrow(userZones, out support);
                // Any attribute not listed above throws ArgumentOutOfRangeException instead of
                // returning a value.
                default:
                    support = default;
                    throw new ArgumentOutOfRangeException(nameof(attribute), attribute, null);
            }
        }

        public static double GetCurrentValue(this SydenorRider rider, UiSydenorAttribute attribute, out bool support)
        {
            switch (attribute)
            {
                case UiSydenorAttribute.HeartRate:
                    support = rider.SupportAttribute(SydenorAttribute.HeartRate);
                    return rider.GetCurrentValue(SydenorAttribute.HeartRate);
                case UiSydenorAttribute.Cadence:
                    support = rider.SupportAttribute(SydenorAttribute.Cadence);
                    return rider.GetCurrentValue(SydenorAttribute.Cadence);
                case UiSydenorAttribute.Speed:
                    support = rider.SupportAttribute(SydenorAttribute.Speed);
                    return rider.GetCurrentValue(SydenorAttribute.Speed);
                case UiSydenorAttribute.Distance:
                    support = rider.SupportAttribute(SydenorAttribute.Distance);
                    return rider.GetCurrentValue(SydenorAttribute.Distance);
                case UiSydenorAttribute.Power:
                    support = rider.SupportAttribute(SydenorAttribute.Power);
                    return rider.GetCurrentValue(SydenorAttribute.Power);
                // Reported as a percentage of FTP: a power of 250 with Ftp 200 gives 100 * 250 /
                // 200 = 125. Support follows Power because the value comes from it, and a NaN
                // reading or an Ftp of zero or less gives NaN instead of a division by zero or a
                // negative result.
                case UiSydenorAttribute.Ftp:
                {
                    support = rider.SupportAttribute(SydenorAttribute.Power);
                    var value = rider.GetCurrentValue(SydenorAttribute.Power);
                    return double.IsNaN(value) || rider.Ftp <= 0 ? double.NaN : 100 * value / rider.Ftp;
                }
                // Watts per kilogram: 250 at Weight 80 gives 3.125. A NaN power reading or a
                // Weight of zero or less gives NaN.
                case UiSydenorAttribute.WKG:
                {
                    support = rider.SupportAttribute(SydenorAttribute.Power);
                    var value = rider.GetCurrentValue(SydenorAttribute.Power);
                    return double.IsNaN(value) || rider.Weight <= 0 ? double.NaN : value / rider.Weight;
                }
                // Zones need the user's zone tables, which this overload does not take, so both
                // are reported as unsupported with a NaN value.
                case UiSydenorAttribute.PowerZone:
                case UiSydenorAttribute.HeartRateZone:
                    support = false;
                    return double.NaN;
                default:
                    support = default;
                    throw new ArgumentOutOfRangeException(nameof(attribute), attribute, null);
            }
        }

        /// <summary>
        /// Unknown ride modes use the same colour as Ride.
        /// </summary>
        public static Color GetNetRiderColor(this NetRider rider)
        {
            // The Color32 literals convert implicitly to the Color return type.
            return rider.RideMode switch
            {
                NetRiderRideMode.Ride => Consts.Colors.Design3.NonContextual.Eucalyptus.Default,
                NetRiderRideMode.Workout => new Color32(208, 76, 247, 255),
                NetRiderRideMode.Race => new Color32(216, 58, 86, 255),
                NetRiderRideMode.GroupRide => Consts.Colors.Design3.NonContextual.JeansBlue.Default,
                _ => Consts.Colors.Design3.NonContextual.Eucalyptus.Default,
            };
        }

        /// <summary>
        /// The null-conditional lets a null userZones reach GetZoneOrThrow as a null table, and
        /// GetZoneOrThrow then throws.
        /// </summary>
        private static double GetHeartRateZoneOrThrow(this SydenorRider rider, IUserZonesContainer userZones, out bool support)
        {
            return rider.GetZoneOrThrow(UiSydenorAttribute.HeartRateZone, SydenorAttribute.HeartRate, userZones?.GetZone(ZoneType.HeartRate), out support);
        }

        private static double GetPowerZoneOrThrow(this SydenorRider rider, IUserZonesContainer userZones, out bool support)
        {
            return rider.GetZoneOrThrow(UiSydenorAttribute.PowerZone, SydenorAttribute.Power, userZones?.GetZone(ZoneType.Power), out support);
        }

        /// <summary>
        /// When no table is available, it throws ArgumentNullException before it reads the rider.
        /// Otherwise support comes from the raw attribute, and the table maps the current reading
        /// to a zone. A NaN reading comes back as NaN without being looked up.
        /// </summary>
        private static double GetZoneOrThrow(this SydenorRider rider, UiSydenorAttribute zoneAttribute, SydenorAttribute attribute, IUserZoneItemsContainer zones, out bool support)
        {
            if (zones == null) throw new ArgumentNullException(nameof(zones), $"{nameof(zones)} should not be null for {zoneAttribute}");
            support = rider.SupportAttribute(attribute);
            var value = rider.GetCurrentValue(attribute);
            return double.IsNaN(value) ? double.NaN : zones.GetZone(value);
        }
    }
}
