/*
 * Maps each device source type shown on the pairing screen to its translated label.
 */
using Sydenor.Backend.Device;
using Sydenor.Backend.Translation;
using PeldaRia.Common;

namespace Sydenor.UI.Device.Extensions
{
    public static class DeviceSourceTypeExtension
    {
        /// <summary>
        /// Power's label depends on Platform.IsMobile. RemoteControl is looked up through I18n.Get
        /// rather than the Settings table. Any other type returns null, so callers must handle a
        /// missing label.
        /// </summary>
        public static string DisplayName(this DeviceSourceType type)
        {
            switch (type)
            {
                case DeviceSourceType.CyclingCadence:
                    return I18n.Settings.Get("devicesCadenceSourceLabel");

                case DeviceSourceType.HeartRate:
                    return I18n.Settings.Get("devicesHeartRateSourceLabel");

                case DeviceSourceType.CyclingPower:
                    return Platform.IsMobile ? I18n.Settings.Get("smartTrainerPowerMeterOneLine") : I18n.Settings.Get("smartTrainerBikePowerMeterOneLine");

                case DeviceSourceType.CyclingSpeedToPower:
                    return I18n.Settings.Get("classicTrainer");

                case DeviceSourceType.CyclingControllable:
                    return I18n.Settings.Get("devicesControllableSourceLabel");
            
                case DeviceSourceType.RemoteControl:
                    return I18n.Get("RemoteControlLabel");
            
                default:
                    return null;
            }
        }
    }
}
