/*
 * Turns an SdmSensorLocation into the location text for SdmDevice's DeviceInfo. The four named
 * locations each look up their own translation key, and any other value returns the fixed word
 * "Unknown", which is not translated.
 */
using System.Linq;

namespace Sydenor.Backend.Device.Ant.StrideSpeedAndDistance
{
    /// <summary>
    /// Provides conversion from <see cref="SdmSensorLocation"/> to string.
    /// </summary>
    public static class SdmStatusEnumToString
    {
        /// <summary>
        /// Returns string of <see cref="SdmSensorLocation"/>
        /// </summary>
        /// <param name="location">Location.</param>
        /// <returns></returns>
        public static string ToString(SdmSensorLocation location)
        {
            // A new enum location needs its own case and translation key here, or it shows as
            // "Unknown".
            switch (location)
            {
                case SdmSensorLocation.Laces:
                    return Translation.I18n.Settings.Get("enumSdmSensorLocationLaces", true);
                case SdmSensorLocation.Midsole:
                    return Translation.I18n.Settings.Get("enumSdmSensorLocationMidsole", true);
                case SdmSensorLocation.Other:
                    return Translation.I18n.Settings.Get("enumSdmSensorLocationOther", true);
                case SdmSensorLocation.Ankle:
                    return Translation.I18n.Settings.Get("enumSdmSensorLocationAnkle", true);
                default:
                    return "Unknown";
            }
        }
    }
}
