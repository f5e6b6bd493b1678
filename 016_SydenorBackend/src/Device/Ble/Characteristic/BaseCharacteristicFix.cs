/*
 * Base for corrections applied to a characteristic's read response. The public Fix method silently
 * skips responses without data and responses for any other characteristic, then passes the rest to
 * the subclass's DoFix.
 */
using System;
using NLog;
using PeldaRia.Logging;
using Sydenor.Backend.Device.Ble.HwInterface;
using Sydenor.Backend.Device.Ble.Service;
using Sydenor.Backend.Device.Logging;
using Sydenor.Backend.Logging;
using Sydenor.Backend.Settings;

namespace Sydenor.Backend.Device.Ble.Characteristic
{
    public abstract class BaseCharacteristicFix
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        
        /// <summary>
        /// Detailed logging needs both the logger's debug level and the DebugBleService setting.
        /// </summary>
        private static bool Debug => Log.IsDebugEnabled && AppConfig.Devices.DebugBleService;

        public Guid CharacteristicId { get; }

        protected BaseCharacteristicFix(Guid characteristicId)
        {
            CharacteristicId = characteristicId;
        }

        public void Fix(FixType fixToApply, BleCharacteristicInfo characteristic, BleResponse<byte[]> response)
        {
            if (response.Data == null)
            {
                return;
            }

            if (!characteristic.MatchGuid(CharacteristicId))
            {
                return;
            }

            DoFix(fixToApply, characteristic, response);
        }
        
        protected abstract void DoFix(FixType fixToApply, BleCharacteristicInfo characteristic,
            BleResponse<byte[]> response);
        
        /// <summary>
        /// Logs the fix name for the characteristic once per user, or every time when debugging is
        /// on, with the fix name as the key.
        /// </summary>
        protected static void WarnOncePerUserOrDebug(BleCharacteristicInfo characteristic, string nameOfFix)
        {
            Log.WarnOncePerUserOrDebug(
                null,
                Debug,
                () => $"[{characteristic.ToLogObject()}] {nameOfFix}",
                nameOfFix, characteristic);
        }
    }
}
