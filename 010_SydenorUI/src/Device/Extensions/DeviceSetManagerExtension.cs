/*
 * Reads a live value for a UI attribute from the device set manager. Zone, percentage-of-FTP and
 * WKG values are derived from heart rate or power samples. Branches that read a sample pass its
 * support flag out through support, and a NaN result means no value could be computed.
 */
using System;
using Sydenor.Backend;
using Sydenor.Backend.Device.Extensions;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.User.Model;

namespace Sydenor.UI.Device.Extensions
{
    public static class DeviceSetManagerExtension
    {
        /// <summary>
        /// zones is required only for the two zone attributes, and userData only for Ftp and WKG.
        /// Those branches throw ArgumentNullException when it is null, before reading any sample;
        /// other attributes ignore both.
        /// </summary>
        public static double GetCurrentValue(this DeviceSetManager manager, UiSydenorAttribute attribute,
            IUserProfile userData, IUserZonesContainer zones, out bool support)
        {
            support = false;

            switch (attribute)
            {
                case UiSydenorAttribute.HeartRate: return manager.GetSampleValueWithValidation(SydenorAttribute.HeartRate, out support);
                
                // A NaN sample or a missing heart-rate zone set yields NaN; otherwise the zone set
                // maps the value to its zone, and PowerZone does the same for power.
                case UiSydenorAttribute.HeartRateZone:
                {
                    if (zones == null)
                        throw new ArgumentNullException("zones should not be null for attribute");
                    
                    var hrValue = manager.GetSampleValueWithValidation(SydenorAttribute.HeartRate, out support);
                    if (double.IsNaN(hrValue) || !zones.HasZone(ZoneType.HeartRate))
                        return double.NaN;

                    return zones.GetZone(ZoneType.HeartRate).GetZone(hrValue);
                }

                case UiSydenorAttribute.Cadence: return manager.GetSampleValueWithValidation(SydenorAttribute.Cadence, out support);
                
                // Speed is not read from the manager: it always reports unsupported and NaN.
                case UiSydenorAttribute.Speed: 
                    support = false;
                    return double.NaN;
                
                case UiSydenorAttribute.Power: return manager.GetSampleValueWithValidation(SydenorAttribute.Power, out support);
                
                case UiSydenorAttribute.PowerZone:
                {
                    if (zones == null)
                        throw new ArgumentNullException("zones should not be null for attribute");
                    
                    var pwrValue = manager.GetSampleValueWithValidation(SydenorAttribute.Power, out support);
                    if (double.IsNaN(pwrValue) || !zones.HasZone(ZoneType.Power))
                        return double.NaN;

                    return zones.GetZone(ZoneType.Power).GetZone(pwrValue);
                }

                // Percentage of FTP: 250 W with an FTP of 200 gives 100 * 250 / 200 = 125. A
                // non-positive FTP yields NaN instead of a division.
                case UiSydenorAttribute.Ftp:
                {
                    if (userData == null)
                        throw new ArgumentNullException("userData should not be null for attribute");
                    
                    var pwrValue = manager.GetSampleValueWithValidation(SydenorAttribute.Power, out support);
                    if (double.IsNaN(pwrValue) || userData.Ftp <= 0)
                        return double.NaN;

                    return 100.0 * pwrValue / userData.Ftp;
                }

                // Power divided by weight: 250 / 75 is about 3.33. A non-positive weight yields
                // NaN.
                case UiSydenorAttribute.WKG:
                {
                    if (userData == null)
                        throw new ArgumentNullException("userData should not be null for attribute");
                    
                    var pwrValue = manager.GetSampleValueWithValidation(SydenorAttribute.Power, out support);
                    if (double.IsNaN(pwrValue) || userData.Weight <= 0)
                        return double.NaN;

                    return pwrValue / userData.Weight;
                }

                // Any unhandled attribute throws rather than returning a value.
                default: throw new ArgumentOutOfRangeException("attribute", attribute, null);
            }
        }
    }
}
