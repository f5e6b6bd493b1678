/*
 * Patches raw reads of the fitness machine feature characteristic for devices that report it
 * incorrectly. DoFix checks each requested FixType flag in turn and applies the matching static
 * patch. A patch either edits response.Data in place or replaces it, and it warns through
 * WarnOncePerUserOrDebug whenever it changes something. The order matters: the seven-byte fix runs
 * first, so the later patches, which read and write bytes 4 to 7, get a full eight-byte buffer.
 */
using System;
using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Ble.HwInterface;
using Sydenor.Backend.Device.Ble.Service;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ble.Ftms
{
    public class FeatureFix : BaseCharacteristicFix
    {
        public static readonly Guid Id = BleApi.Characteristics.FitnessMachineFeature;
        
        public FeatureFix() : base(Id)
        {
        }

        protected override void DoFix(FixType fixToApply, BleCharacteristicInfo characteristic, BleResponse<byte[]> response)
        {
            if (fixToApply.HasFlag(FixType.FtmsFeature7ByteResponse))
            {
                Fix7ByteResponse(characteristic, response);
            }
            if (fixToApply.HasFlag(FixType.FtmsInclinationInsteadOfBikeSimulation))
            {
                FixWattbikeFeature(characteristic, response);
            }
            if (fixToApply.HasFlag(FixType.OrekaFtmsFeatureEmpty))
            {
                FixOrekaFtmsFeatureEmpty(characteristic, response);
            }
            if (fixToApply.HasFlag(FixType.BodytoneFtmsBikeSimulationMissing))
            {
                FixBodytoneFeature(characteristic, response);
            }
        }

        /* Wattbike Pro Indoor Bike seems to report 7 bytes data while the specification advise 8 bytes(4 bytes of Ftms feature and 4 bytes of target setting features)
         * We currently add a 0 byte to the response to avoid characteristic reading errors.
         */
        public static void Fix7ByteResponse(BleCharacteristicInfo characteristic, BleResponse<byte[]> response)
        {
            // Only a read of exactly seven bytes is padded. Null data or any other length passes
            // through unchanged.
            if (response.Data?.Length == 7)
            {
                WarnOncePerUserOrDebug(characteristic, nameof(Fix7ByteResponse));
                // A new array is needed because arrays cannot grow. Seven bytes become eight with
                // byte 7 set to zero, which FeatureValue requires, since it accepts exactly eight
                // bytes.
                byte[] fix = new byte[8];
                Array.Copy(response.Data, fix, 7);
                fix[7] = 0;
                response.Data = fix;
            }
        }
        
        /* Wattbike Pro Bike seems to report Inclination instead of BikeSimulation in supported target settings. Fix it when it happens
         */
        public static void FixWattbikeFeature(BleCharacteristicInfo characteristic, BleResponse<byte[]> response)
        {
            // Reads the target settings word from bytes 4 to 7, so this patch expects at least
            // eight bytes of data.
            TargetSettingsFlags supportedTargetSettings = (TargetSettingsFlags)response.Data.ToUInt32(4);
            if (supportedTargetSettings.HasFlag(TargetSettingsFlags.Inclination))
            {
                WarnOncePerUserOrDebug(characteristic, nameof(FixWattbikeFeature));
                // Clears Inclination and sets BikeSimulationParams, then copies the four bytes
                // back at offset 4, leaving the feature word in bytes 0 to 3 untouched.
                supportedTargetSettings &= ~TargetSettingsFlags.Inclination;
                supportedTargetSettings |= TargetSettingsFlags.BikeSimulationParams;
                Array.Copy(BitConvertHelper.FromUInt32((uint)supportedTargetSettings), 0, response.Data, 4, 4);
            }
        }
        
        public static void FixBodytoneFeature(BleCharacteristicInfo characteristic, BleResponse<byte[]> response)
        {
            TargetSettingsFlags supportedTargetSettings = (TargetSettingsFlags)response.Data.ToUInt32(4);
            // Adds BikeSimulationParams only when it is missing and keeps every other target
            // setting bit as reported.
            if (!supportedTargetSettings.HasFlag(TargetSettingsFlags.BikeSimulationParams))
            {
                WarnOncePerUserOrDebug(characteristic, nameof(FixBodytoneFeature));
                supportedTargetSettings |= TargetSettingsFlags.BikeSimulationParams;
                Array.Copy(BitConvertHelper.FromUInt32((uint)supportedTargetSettings), 0, response.Data, 4, 4);
            }
        }
        
        public static void FixOrekaFtmsFeatureEmpty(BleCharacteristicInfo characteristic, BleResponse<byte[]> response)
        {
            // Both words being zero means the device advertised nothing. The patch then writes a
            // fixed target settings word and a feature word that claims power support.
            if (response.Data.ToUInt32(0) == 0 && response.Data.ToUInt32(4) == 0)
            {
                WarnOncePerUserOrDebug(characteristic, nameof(FixOrekaFtmsFeatureEmpty));
                uint fixData = 0x6008;
                FeatureFlags supportedFeatures = FeatureFlags.Power;
                Array.Copy(BitConvertHelper.FromUInt32(fixData), 0, response.Data, 4, 4);
                Array.Copy(BitConvertHelper.FromUInt32((uint)supportedFeatures), 0, response.Data, 0, 4);
            }
        }
    }
}
