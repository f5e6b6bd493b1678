/*
 * Formats a user configuration for debug logs; null fields print as empty text.
 */
using Sydenor.Backend.Device.Ant.Common;

namespace Sydenor.Backend.Device.Ant.FitnessEquipment
{
    public static class UserSettingsParamsExtension
    {
        public static string ToLogString(this UserConfigurationParams param)
        {
            return $"{param.GetType()} [uw: {param.UserWeight}, bw: {param.BikeWeight}, " +
                   $"d: {param.WheelDiameter}, g: {param.GearRatio}]";
        }
    }
}
