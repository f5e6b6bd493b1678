/*
 * Parses the four-byte cycling power feature value into a flag set and derived support properties,
 * which the service uses to announce capabilities.
 */
using System;
using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Ble.Extension;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ble.CyclingPower {
    public class FeatureValue : SuccessOnlyCharacteristicValue {
        public FeatureFlags Flags { get; }
    
        public bool SupportsSpeed => Flags.HasFlag(FeatureFlags.WheelRevolutionDataSupported);
        public bool SupportsCadence => Flags.HasFlag(FeatureFlags.CrankRevolutionDataSupported);
        public bool SupportsPedalBalance => Flags.HasFlag(FeatureFlags.PedalPowerBalanceSupported);
        public bool SupportsCrankLength => Flags.HasFlag(FeatureFlags.CrankLengthAdjustmentSupported);
        /// <summary>
        /// Bits 20 and 21 of the flags form a two-bit field, so the cast value ranges from 0 to 3;
        /// for example, flags 0x00200000 give 2.
        /// </summary>
        public DistributeSystemSupport DistributeSystemSupport => (DistributeSystemSupport) (((int)Flags & 0x300000) >> 20);


        public FeatureValue(byte[] data) : base(BleApi.Characteristics.CyclingPowerFeature, data) {
            // Anything other than exactly four bytes, including null, throws before Flags is set.
            if (data is not {Length: 4}) throw new ArgumentException("Invalid data for " + Id.ToLogString() + ": " + data?.ToHexString() + ".", nameof(data));
        
            Flags = (FeatureFlags) BitConvertHelper.ToUInt32(data, 0);
        }
    }
}
