using System;

namespace Sydenor.Backend.Device.Extensions
{
    /// <summary>
    /// Extension methods for basic device objects
    /// </summary>
    public static class DeviceExtensions
    {
        /// <summary>
        /// Obtains the default value for a SydenorAttribute
        /// </summary>
        /// <param name="attribute">Attribute</param>
        /// <returns>Default value</returns>
        public static double DefaultValue(this SydenorAttribute attribute)
        {
            // Power balance defaults to 50, the even split; counting attributes default to 0. Any
            // other attribute throws.
            return attribute switch
            {
                SydenorAttribute.Power or SydenorAttribute.Speed or SydenorAttribute.Cadence or SydenorAttribute.HeartRate => 0,
                SydenorAttribute.PowerBalance => 50,
                _ => throw new ArgumentOutOfRangeException(nameof(attribute), attribute, null),
            };
        }

        /// <summary>
        /// Obtains the order for a SydenorAttribute
        /// </summary>
        /// <param name="attribute">Attribute</param>
        /// <returns>Order value</returns>
        public static int Order(this SydenorAttribute attribute)
        {
            // Lower values sort first; attributes not listed share 100 and come after all listed
            // ones.
            return attribute switch
            {
                SydenorAttribute.Power => 10,
                SydenorAttribute.Cadence => 20,
                SydenorAttribute.HeartRate => 30,
                SydenorAttribute.PowerBalance => 40,
                SydenorAttribute.Speed => 50,
                _ => 100
            };
        }
    }
}
