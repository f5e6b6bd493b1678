/*
 * Helpers that read current samples and source devices from a DeviceSetManager's device set. A
 * null device set yields null, or NaN with support set to false.
 */
using System;
using System.Linq;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Training.Sample;

namespace Sydenor.Backend.Device.Extensions
{
    public static class DeviceSetManagerExtension
    {
        /// <summary>
        /// support only reports whether a sample exists. The value is NaN both when the sample is
        /// missing and when it fails validation, so an invalid reading gives support true with NaN.
        /// </summary>
        public static double GetSampleValueWithValidation(this DeviceSetManager manager, SydenorAttribute attribute, out bool support)
        {
            TrainingSample sample = manager.DeviceSet?.CurrentValue(attribute);
            support = sample != null;

            return support && sample != null && TrainingSampleValidator.IsValid(sample)
                ? sample.Value
                : double.NaN;
        }

        public static TrainingSample GetSample(this DeviceSetManager manager, SydenorAttribute attribute)
        {
            return manager.DeviceSet?.CurrentValue(attribute);
        }

        /// <summary>
        /// Running power and running controllable sources always give null, and values outside the
        /// listed ones throw.
        /// </summary>
        public static AbstractDevice GetDevice(this DeviceSetManager manager, DeviceSourceType type)
        {
            switch (type)
            {
                case DeviceSourceType.CyclingPower:
                case DeviceSourceType.CyclingSpeedToPower:
                case DeviceSourceType.HeartRate:
                case DeviceSourceType.CyclingCadence:
                case DeviceSourceType.CyclingControllable:
                case DeviceSourceType.RunningSpeed:
                case DeviceSourceType.RunningCadence:
                case DeviceSourceType.RemoteControl:
                    return manager.DeviceSet?.GetSource(type);

                case DeviceSourceType.RunningPower:
                case DeviceSourceType.RunningControllable:
                    return null;

                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// Needs a non-null set; true when at least one source device is present.
        /// </summary>
        public static bool HasAnyDevice(this BaseDeviceSet set)
        {
            return set.SourceDevices.Any();
        }
    }
}
