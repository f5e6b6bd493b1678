/*
 * Decodes the Tacx training feature flags characteristic into a 16-bit flag set and exposes one
 * boolean per capability, each true only when its bit is set. The parameterless constructor builds
 * a value with no flags, so every capability reads as unsupported.
 */
using System;
using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Ble.Extension;
using Sydenor.Backend.Utils;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ble.Tacx
{
    public class TacxFeatureValue : SuccessOnlyCharacteristicValue
    {
        private readonly TacxFeatureFlag featureFlags;
        
        public TacxFeatureValue(byte[] data) : base(BleApi.Characteristics.TacxTrainingFeatureFlagsCharacteristic, data)
        {
            // Two bytes are required because the flags are read as a 16-bit value from offset 0;
            // any extra bytes are ignored.
            if (data == null || data.Length < 2)
                throw new ArgumentException("Invalid data for " + Id.ToLogString() + " " + data?.ToHexString() + ".", nameof(data));
            featureFlags = (TacxFeatureFlag)BitConvertHelper.ToUInt16(data, 0);
        }

        /// <summary>
        /// Stands for a device with no feature data: it passes an empty array to the base and sets
        /// no flags.
        /// </summary>
        public TacxFeatureValue() : base(BleApi.Characteristics.TacxTrainingFeatureFlagsCharacteristic, Array.Empty<byte>())
        {
            featureFlags = TacxFeatureFlag.None;
        }

        public bool GeneralStatusSupport
        {
            get { return featureFlags.HasFlag(TacxFeatureFlag.GeneralStatus); }
        }
		
        public bool ButtonStatusSupport
        {
            get { return featureFlags.HasFlag(TacxFeatureFlag.ButtonStatus); }
        }
		
        public bool GearStatusSupport
        {
            get { return featureFlags.HasFlag(TacxFeatureFlag.GearStatus); }
        }
		
        public bool WeightSupport
        {
            get { return featureFlags.HasFlag(TacxFeatureFlag.Weight); }
        }

        public bool RoadFeelSupport
        {
            get { return featureFlags.HasFlag(TacxFeatureFlag.RoadFeel); }
        }
		
        public bool GearConfigurationRequestSupport
        {
            get { return featureFlags.HasFlag(TacxFeatureFlag.GearConfigurationRequest); }
        }

        public override string ToString()
        {
            // Prints the field name followed by the enum's own formatting of the flag value.
            return string.Format("{0}: {1}", nameof(featureFlags), featureFlags);
        }
    }
}
