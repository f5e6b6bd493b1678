/*
 * Picks slope-adjusting transformers for a device from flags computed by BleDeviceInfoHelper. It
 * returns null when no flag is set and a single SimParametersTransformer for one flag. When both
 * flags are set it returns a composite that applies the Zycle floor before the Bh cap.
 */
using System.Collections.Generic;
using Sydenor.Backend.Device.Ble;
using Sydenor.Backend.Device.Ble.HwInterface;

namespace Sydenor.Backend.Device.Commands
{
    /// <summary>
    /// Factory class that creates command transformers based on device information
    /// </summary>
    public sealed class CommandTransformerFactory : ICommandTransformerFactory
    {
        /// <summary>
        /// With the Bh settings, a slope of 0.08 is halved to 0.04 and stays under the cap, while
        /// 0.12 halves to 0.06 and is capped at 0.05. With the Zycle floor, -0.10 becomes -0.06.
        /// </summary>
        private const double ZycleMinThreshold = -0.06;
        private const double BhMaxThreshold = 0.05;
        private const double BhUphillFactor = 0.5;

        /// <summary>
        /// Creates command transformers for the given device
        /// </summary>
        /// <param name="deviceInfo">Device information containing vendor details</param>
        /// <returns>Command transformer instance</returns>
        public ICommandTransformer GetTransformer(DeviceInfo deviceInfo)
        {
            var transformerFixType = BleDeviceInfoHelper.GetTransformerFixType(deviceInfo);
            // Callers get null rather than a pass-through transformer when no adjustment applies.
            if (transformerFixType == TransformerFixType.None)
            {
                return null;
            }

            var transformers = new List<ICommandTransformer>();

            if (transformerFixType.HasFlag(TransformerFixType.ZycleSlopeFix))
            {
                transformers.Add(new SimParametersTransformer(
                    minSlope: ZycleMinThreshold,
                    maxSlope: null));
            }

            if (transformerFixType.HasFlag(TransformerFixType.BhSlopeFix))
            {
                transformers.Add(new SimParametersTransformer(
                    minSlope: null,
                    maxSlope: BhMaxThreshold,
                    uphillFactor: BhUphillFactor));
            }

            if (transformers.Count == 1)
            {
                return transformers[0];
            }

            return new CompositeCommandTransformer(transformers);
        }
    }
}
