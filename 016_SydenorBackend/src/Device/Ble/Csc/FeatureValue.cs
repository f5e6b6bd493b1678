/*
 * Parses the two-byte CSC feature bitfield. SupportsSpeed and SupportsCadence test the
 * wheel-revolution and crank-revolution bits. A null input, or one that is not exactly 2 bytes,
 * throws before any flag is read.
 */
using System;
using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Ble.Extension;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ble.Csc
{
    public class FeatureValue: SuccessOnlyCharacteristicValue
    {
        private readonly FeatureFlags flags;

        public bool SupportsSpeed => flags.HasFlag(FeatureFlags.WheelRevolution);
        public bool SupportsCadence => flags.HasFlag(FeatureFlags.CrankRevolution);
        
        public FeatureValue(byte[] data) : base(BleApi.Characteristics.CscFeature, data)
        {
            if (data == null || data.Length != 2)
            {
                throw new ArgumentException("Invalid data for " + Id.ToLogString() + " " + data?.ToHexString() + ".",
                    nameof(data));
            }

            flags = (FeatureFlags)data.ToUInt16(0);
        }
    }
}
