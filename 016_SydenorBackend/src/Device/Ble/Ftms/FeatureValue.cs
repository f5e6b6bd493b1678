/*
 * Decodes the eight-byte fitness machine feature characteristic into two flag sets. Machine
 * features come from bytes 0 to 3 and supported target settings from bytes 4 to 7. Each Supports
 * property tests a single bit of one set.
 */
using System;
using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Ble.Extension;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ble.Ftms
{
    public class FeatureValue : SuccessOnlyCharacteristicValue
    {
        public readonly FeatureFlags SupportedFeatures;
        public readonly TargetSettingsFlags SupportedTargetSettings;
        public bool SupportsCadence => SupportedFeatures.HasFlag(FeatureFlags.Cadence);
        public bool SupportsHeartRate => SupportedFeatures.HasFlag(FeatureFlags.HeartRate);
        public bool SupportsPower => SupportedFeatures.HasFlag(FeatureFlags.Power);
        public bool SupportsTargetPower => SupportedTargetSettings.HasFlag(TargetSettingsFlags.Power);
        /// <summary>
        /// Calibration support is taken from the SpinDown target setting bit.
        /// </summary>
        public bool SupportsCalibration => SupportedTargetSettings.HasFlag(TargetSettingsFlags.SpinDown);
        public bool SupportsBikeSimulation => SupportedTargetSettings.HasFlag(TargetSettingsFlags.BikeSimulationParams);
        public bool SupportsInclination => SupportedTargetSettings.HasFlag(TargetSettingsFlags.Inclination);
        public bool SupportsSetWheelCircumference => SupportedTargetSettings.HasFlag(TargetSettingsFlags.WheelCircumference);

        public FeatureValue(byte[] data) : base(BleApi.Characteristics.FitnessMachineFeature, data)
        {
            // Any length other than eight throws, so a seven-byte read fails here unless
            // FeatureFix has padded it.
            if (data == null || data.Length != 8)
            {
                throw new ArgumentException($"Invalid data for {Id.ToLogString()} {data?.ToHexString()}.", nameof(data));
            }
            SupportedFeatures = (FeatureFlags)data.ToUInt32(0);
            SupportedTargetSettings = (TargetSettingsFlags)data.ToUInt32(4);
        }
    }
}
