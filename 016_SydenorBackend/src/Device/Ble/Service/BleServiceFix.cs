/*
 * Applies per-characteristic corrections to raw responses. Three characteristics have a registered
 * fix: Cycling Power Measurement, Cycling Power Feature and Fitness Machine Feature. Each fix
 * object is created by its Lazy on first use and then reused by every later call. Fix does nothing
 * when FixType.None is requested or when no fix is registered for that characteristic.
 */
using System;
using System.Collections.Generic;
using Sydenor.Backend.Device.Ble.CyclingPower;
using Sydenor.Backend.Device.Ble.Ftms;
using Sydenor.Backend.Device.Ble.HwInterface;
using Sydenor.Backend.Device.Ble.Service;

namespace Sydenor.Backend.Device.Ble.Service
{
    public static class BleServiceFix
    {
        private static readonly Dictionary<Guid, Lazy<Characteristic.BaseCharacteristicFix>> chFixes = new Dictionary<Guid, Lazy<Characteristic.BaseCharacteristicFix>>()
        {
            {
                BleApi.Characteristics.CyclingPowerMeasurement, new Lazy<Characteristic.BaseCharacteristicFix>(()=> new CyclingPower.MeasurementFix())
            },
            {
                BleApi.Characteristics.CyclingPowerFeature, new Lazy<Characteristic.BaseCharacteristicFix>(()=> new CyclingPower.FeatureFix())
            },
            {
                BleApi.Characteristics.FitnessMachineFeature, new Lazy<Characteristic.BaseCharacteristicFix>(()=> new Ftms.FeatureFix())
            }
        };

        public static void Fix(FixType fixesToApply, BleCharacteristicInfo characteristic, BleResponse<byte[]> response)
        {
            if(fixesToApply == FixType.None)
                return;

            // The fix object receives the requested flags and decides for itself which corrections
            // apply.
            if(chFixes.TryGetValue(characteristic.Id, out var fix))
            {
                fix.Value.Fix(fixesToApply, characteristic, response);
            }
        }
    }
}
