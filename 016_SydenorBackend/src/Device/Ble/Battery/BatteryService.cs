/*
 * Handles the BLE battery service: on characteristic discovery it keeps the battery-level
 * characteristic, registers the GetBatteryLevel command and becomes Ready, or Failed when that
 * characteristic is missing. Becoming Ready immediately sends one read. Each read goes through
 * SendCommand, which records the pending command before issuing the read; the read callback takes
 * that command back, parses the bytes into a BatteryLevelValue, stores Battery on success, raises
 * a change notification and reports the result code and level to the command's action.
 */
using System.Collections.Generic;
using Sydenor.Backend.Device.Ble.HwInterface;
using Sydenor.Backend.Device.Ble.Service;
using Sydenor.Backend.Device.Commands;

namespace Sydenor.Backend.Device.Ble.Battery
{
    public class BatteryService : BleService
    {
        #region fields

        private BleCharacteristicInfo batteryLevelCharacteristic;

        #endregion
        
        #region properties
        
        /// <summary>
        /// Null until the first successful read; a failed read keeps the previous value.
        /// </summary>
        public int? Battery { get; private set; }
        
        #endregion
        
        #region constructor
        
        internal BatteryService(BleServiceInfo service, IBleHwInterface hwInterface, ServiceStateChanged serviceStateChanged, ServiceCapabilitiesUpdated serviceCapabilitiesUpdated) : 
            base(service, null, hwInterface, serviceStateChanged, serviceCapabilitiesUpdated, FixType.None)
        {

        }
        
        #endregion
        
        #region services

        protected override void CharacteristicsDiscovered(BleResponse<List<BleCharacteristicInfo>> response)
        {
            // If several characteristics match, the last one found is kept.
            response.Data.ForEach(characteristic =>
            {
                if (characteristic.MatchGuid(BleApi.Characteristics.BatteryLevel))
                {
                    batteryLevelCharacteristic = characteristic;
                    AddSupportedCommand(CommandType.GetBatteryLevel);
                }
            });

            if (!CheckState())
            {
                State = ServiceState.Failed;
                return;
            }

            State = ServiceState.Ready;

            SendCommand(CommandFactory.GetBatteryLevel());
        }

        protected override BleCharacteristicInfo GetCharacteristicForCommandType(CommandType type)
        {
            switch (type)
            {
                case CommandType.GetBatteryLevel: return batteryLevelCharacteristic;
                default: return null;
            }
        }

        public override bool SendCommand(Command command)
        {
            // Null when the command cannot be sent, in which case no read is made and false is
            // returned.
            var characteristic = CheckServiceCanSendCommand(command);
            if (characteristic == null)
            {
                return false;
            }

            switch (command.Type)
            {
                case CommandType.GetBatteryLevel:
                    // The command is registered before the read so the callback can find it by
                    // characteristic and type.
                    AddCommand(characteristic, command);
                    ReadCharacteristic(characteristic, BatteryLevelCharacteristicRead);
                    return true;

                default:
                    // Other command types are handled by the base class.
                    return base.SendCommand(command);
            }
        }

        protected override bool CheckState()
        {
            return batteryLevelCharacteristic != null;
        }

        private void BatteryLevelCharacteristicRead(IBleHwInterface hwInterface, BleCharacteristicInfo characteristic, BleResponse<byte[]> response)
        {
            // May be null, which is why the final report uses ?.
            var commandWrapper = GetAndRemoveCommand(characteristic, CommandType.GetBatteryLevel);

            // The parser builds the value from the raw response bytes; lastValue is read directly
            // only after Success and through ?. elsewhere.
            var code = CheckCharacteristicResponse(characteristic, response, (info, bleResponse) => new BatteryLevelValue(response.Data), out var lastValue);

            if (code == CommandResponseCode.Success)
            {
                Battery = lastValue.BatteryLevel;
                InvokeCharacteristicChanged(lastValue);
            }
            
            commandWrapper?.Command.InvokeAction(code, lastValue?.BatteryLevel);
        }

        #endregion
    }
}
