/*
 * Rewrites raw cycling power measurement notifications in place for peripherals whose quirks are
 * enabled through fix type flags. Each fix narrows itself by packet length, by the bytes of the
 * leading flags field and by a substring of the peripheral name. It does nothing when any of these
 * checks fails or the data is null. The fixes run in a fixed order on the same buffer, so a later
 * one sees the bytes an earlier one changed. The fix flag that drives the feature cadence fix also
 * enables the last fix here.
 */
using Sydenor.Backend.Device.Ble.HwInterface;
using Sydenor.Backend.Device.Ble.Service;
using Sydenor.Backend.Device.Ble.Extension;
using Sydenor.Backend.Device.Ble.Characteristic;

namespace Sydenor.Backend.Device.Ble.CyclingPower {
    public class MeasurementFix : BaseCharacteristicFix {
        public MeasurementFix() : base(BleApi.Characteristics.CyclingPowerMeasurement) { }

        protected override void DoFix(FixType fixToApply, BleCharacteristicInfo characteristic, BleResponse<byte[]> response)
        {
            if(fixToApply.HasFlag(FixType.WattbikeEndian)) {
                FixWattbikeAtomEndianIssue(characteristic, response);
            }
        
            if(fixToApply.HasFlag(FixType.EliteDiretoXMissingCrankRevolution)) {
                FixEliteDiretoXMissingCrankRevolutionIssue(characteristic, response);
            }

            if(fixToApply.HasFlag(FixType.EliteDiretoXMissingSecondByteFlagsData)) {
                FixEliteDiretoXMissingSecondByteFlagsDataIssue(characteristic, response);
            }

            if (fixToApply.HasFlag(FixType.StrydMissingCrankRevolution)) {
                FixStrydMissingCrankRevolutionIssue(characteristic, response);
            }

            if (fixToApply.HasFlag(FixType.V3BadCrankRevolutionData)) {
                FixV3BadCrankRevolutionDataIssue(characteristic, response);
            }
        
            if (fixToApply.HasFlag(FixType.CyclingPowerFeatureExtraCadenceFlag)) {
                FixMeasurementCadenceFlag(characteristic, response);
            }
        }

        public static void FixWattbikeAtomEndianIssue(BleCharacteristicInfo characteristic, BleResponse<byte[]> response)
        {
            // Matches a flags field arriving as 0x00 0x03 and swaps the two bytes to 0x03 0x00,
            // but only for names containing the checked substring.
            if (response.Data?.Length >= 2 && response.Data[0] == 0x00 && response.Data[1] == 0x03)
            {
                if (characteristic.Peripheral.Name?.Contains("WattbikeAtom") == true)
                {
                    WarnOncePerUserOrDebug(characteristic, nameof(FixWattbikeAtomEndianIssue));
                    response.Data[0] = 0x03;
                    response.Data[1] = 0x00;
                }
            }
        }

        public static void FixEliteDiretoXMissingCrankRevolutionIssue(BleCharacteristicInfo characteristic, BleResponse<byte[]> response)
        {
            // Very bad fix => it's a really odd response
            // 2 bits to 1 isn't good value for crank revolutions & it says value isn't present (but it's there...)
            // This should remove Crank Revolution Present flag.
            if (response.Data?.Length == 11)
            {
                // Only 11-byte packets whose first byte is 51 (0x33) or 49 (0x31), followed by a
                // zero second byte, qualify. Clearing bit 0x20 turns those first bytes into 19
                // (0x13) and 17 (0x11).
                if ((response.Data[0] == 51 || response.Data[0] == 49) && response.Data[1] == 0x00)
                {
                    if (characteristic.Peripheral.Name?.Contains("DIRETO X") == true)
                    {
                        WarnOncePerUserOrDebug(characteristic, nameof(FixEliteDiretoXMissingCrankRevolutionIssue));
                        response.Data[0] &= 0xDF;
                    }
                }
            }
        }
    
        public static void FixEliteDiretoXMissingSecondByteFlagsDataIssue(BleCharacteristicInfo characteristic, BleResponse<byte[]> response) {
            // The 15-byte variant with the same first byte values instead zeroes a nonzero second
            // flags byte and leaves the first byte alone. The differing length checks keep this
            // fix and the 11-byte fix from both applying to one packet.
            if (response.Data?.Length == 15 && response.Data[0] is 51 or 49) {
                if (response.Data[1] != 0x00) {
                    if (characteristic.Peripheral.Name?.Contains("DIRETO X") == true) {
                        WarnOncePerUserOrDebug(characteristic, nameof(FixEliteDiretoXMissingSecondByteFlagsDataIssue));
                        response.Data[1] = 0;
                    }
                }
            }
        }

        public static void FixStrydMissingCrankRevolutionIssue(BleCharacteristicInfo characteristic, BleResponse<byte[]> response) {
            // With Stryd there's only 2 bytes for flags and 2 for power
            // with 32 (0x20, bit 5 ON) as first byte and 0 as second
            if (response.Data?.Length == 4 && response.Data[0] == 32 && response.Data[1] == 0) {
                // With exactly 0x20 then 0x00 in a four-byte packet, clearing bit 0x20 leaves both
                // flag bytes zero.
                if (characteristic.Peripheral.Name?.Contains("Stryd") == true) {
                    WarnOncePerUserOrDebug(characteristic, nameof(FixStrydMissingCrankRevolutionIssue));
                    response.Data[0] &= 0xDF;
                }
            }
        }

        public static void FixV3BadCrankRevolutionDataIssue(BleCharacteristicInfo characteristic, BleResponse<byte[]> response) {
            if (response.Data?.Length == 8) {
                // Eight-byte packets starting with 35 (0x23) or 33 (0x21) and a zero second byte
                // have bit 0x20 cleared, giving 3 and 1.
                if (response.Data[0] is 35 or 33) {
                    if (response.Data[1] == 0) {
                        if (characteristic.Peripheral.Name?.Contains("V3 BLE") == true) {
                            WarnOncePerUserOrDebug(characteristic, nameof(FixV3BadCrankRevolutionDataIssue));
                            response.Data[0] &= 0xDF;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the other fixes, this one checks only the length and the name. Every notification
        /// of two bytes or more from a matching peripheral has bit 0x20 of its first byte cleared,
        /// for example 0x34 becomes 0x14.
        /// </summary>
        public static void FixMeasurementCadenceFlag(BleCharacteristicInfo characteristic, BleResponse<byte[]> response)
        {
            if (response.Data?.Length >= 2)
            {
                if (characteristic.Peripheral.Name?.Contains("Bkool") == true)
                {
                    WarnOncePerUserOrDebug(characteristic, nameof(FixMeasurementCadenceFlag));
                    response.Data[0] = (byte)(response.Data[0] & ~0x20);
                }
            }
        }
    }
}
