/*
 * Patches raw cycling power feature reads in place, for peripherals flagged with the matching fix
 * types, before they are parsed. Padding runs before the cadence bit fix, so when both fixes are
 * enabled a two-byte reply widened to four bytes also gets its bit cleared.
 */
using Sydenor.Backend.Device.Ble.HwInterface;
using Sydenor.Backend.Device.Ble.Service;
using Sydenor.Backend.Device.Ble.Extension;
using Sydenor.Backend.Device.Ble.Characteristic;

namespace Sydenor.Backend.Device.Ble.CyclingPower {
    public class FeatureFix : BaseCharacteristicFix {
        public FeatureFix() : base(BleApi.Characteristics.CyclingPowerFeature) { }

        protected override void DoFix(FixType fixToApply, BleCharacteristicInfo characteristic, BleResponse<byte[]> response)
        {
            if(fixToApply.HasFlag(FixType.CyclingPowerFeature16BitResponse)) {
                Fix16BitResponse(characteristic, response);
            }

            if (fixToApply.HasFlag(FixType.CyclingPowerFeatureExtraCadenceFlag)) {
                FixExtraCadenceFlagResponse(characteristic, response);
            }
        }

        /* Garmin HRM Pro and Stages powers does not send properly 32 bit response so we have to add 2 bytes */
        public static void Fix16BitResponse(BleCharacteristicInfo characteristic, BleResponse<byte[]> response)
        {
            // Two bytes are widened to the four that FeatureValue requires, with zero high bytes.
            // Any other length, or null, is left for the parser to reject.
            if (response.Data?.Length == 2)
            {
                WarnOncePerUserOrDebug(characteristic, nameof(Fix16BitResponse));
                var data = new byte[4];
                System.Array.Copy(response.Data, data, 2);
                data[2] = 0;
                data[3] = 0;
                response.Data = data;
            }
        }

        public static void FixExtraCadenceFlagResponse(BleCharacteristicInfo characteristic, BleResponse<byte[]> response)
        {
            if (response.Data?.Length == 4)
            {
                WarnOncePerUserOrDebug(characteristic, nameof(FixExtraCadenceFlagResponse));
                // Clears bit 0x08 of the lowest flag byte, for example 0x0C becomes 0x04; the
                // other bytes are untouched.
                response.Data[0] = (byte)(response.Data[0] & ~0x08);
            }
        }
    }
}
