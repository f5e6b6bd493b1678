/*
 * Extends the fitness machine service with a system weight command carried on an extra
 * characteristic. Discovery finds that characteristic, subscribes to it and registers the command.
 * SendCommand sends weight requests through SendSetWeight and passes every other command to the
 * base class, and the indication handler completes the pending weight command. The last weight the
 * device confirmed is stored and used to skip writes that would change nothing.
 */
using System;
using Sydenor.Backend.Device.Ble.Ftms;
using Sydenor.Backend.Device.Ble.HwInterface;
using Sydenor.Backend.Device.Ble.Service;
using Sydenor.Backend.Device.Commands;

namespace Sydenor.Backend.Device.Ble.CycleOps
{
    public class CycleOpsFtmsService : FtmsService
    {
        private BleCharacteristicInfo setWeightCharacteristic;
        /// <summary>
        /// This is set only from a successful indication, so it reflects what the device
        /// acknowledged. It is null until then.
        /// </summary>
        private SystemWeightParams systemWeightOnDevice;

        internal CycleOpsFtmsService(BleServiceInfo service, IDeviceEnvironment settings, IBleHwInterface hwInterface, ServiceStateChanged serviceStateChanged, ServiceCapabilitiesUpdated serviceCapabilitiesUpdated) : 
            base(service, settings, hwInterface, serviceStateChanged, serviceCapabilitiesUpdated, FixType.None) {
        }

        /// <summary>
        /// The service counts as ready only after the weight characteristic has also been found.
        /// </summary>
        protected override bool CheckState() {
            return base.CheckState() && setWeightCharacteristic != null;
        }

        public override bool SendCommand(Command command) {
            if (command.Type == CommandType.SetSystemWeight) {
                var characteristic = CheckServiceCanSendCommand(command);
                if (characteristic == null) {
                    return false;
                }
                // The parameters are built from the current settings at send time; SendSetWeight
                // does the write.
                return ProcessBasicCommand<SystemWeightParams>(command, characteristic, 
                    () => { return new SystemWeightParams(settings); }, SendSetWeight);
            } else {
                return base.SendCommand(command);
            }
        }

        protected override BleCharacteristicInfo GetCharacteristicForCommandType(CommandType type) {
            switch(type) {
                case CommandType.SetSystemWeight:
                    return setWeightCharacteristic;
                default:
                    return base.GetCharacteristicForCommandType(type);
            }
        }
        
        protected override void CharacteristicsDiscovered(BleResponse<System.Collections.Generic.List<BleCharacteristicInfo>> response) {
            base.CharacteristicsDiscovered(response);
            response.Data.ForEach(characteristic => {
                if (characteristic.MatchGuid(BleApi.Characteristics.CycleOpsFtmsSystemWeight)) {
                    AddSupportedCommand(CommandType.SetSystemWeight);
                    setWeightCharacteristic = characteristic;
                    SubscribeCharacteristic(characteristic, SetWeightCharacteristicSubscribed, SetWeightCharacteristicIndicate, true);
                }
            });
        }

        private bool SendSetWeight(Command command, BleCharacteristicInfo characteristic, SystemWeightParams weightParams) {
            // When the request equals the last confirmed weight, nothing is written: the pending
            // command is removed and reported successful at once. Before any confirmation the
            // stored value is null, so the first request is written.
            if (NeedsSendWeight(systemWeightOnDevice, weightParams)) {
                return WriteControlResistance(characteristic, CycleOpsFactory.SetSystemWeightPacket(weightParams));
            }
            GetAndRemoveCommand(characteristic, command.Type);
            command.InvokeSuccessAction();
            return true;
        }
        
        private static bool NeedsSendWeight(SystemWeightParams actual, SystemWeightParams newValue) {
            return !Equals(actual, newValue);
        }

        private void SetWeightCharacteristicSubscribed(IBleHwInterface hwInterface, BleCharacteristicInfo characteristic, BleResponse response) {
            CheckAndSetState();
        }
        
        private void SetWeightCharacteristicIndicate(IBleHwInterface hwInterface, BleCharacteristicInfo characteristic, BleResponse<byte[]> response) {
            var commandResponseCode = CheckCharacteristicResponse(characteristic, response, (info, bleResponse) => new SystemWeightValue(bleResponse.Data), out var value);
            // The pending command is removed before its type is checked, so a mismatched command
            // is still consumed and reported as an error.
            var command = GetAndRemoveCommand(characteristic);
            var c = command?.Command;
            if (c == null) {
                return;
            }
            if (c.Type != CommandType.SetSystemWeight) {
                InvokeError(command, CommandResponseCode.TypeMismatch);
                return;
            }

            if (commandResponseCode == CommandResponseCode.Success) 
            {
                // Storing the confirmed params here is what lets later identical requests skip the
                // write.
                systemWeightOnDevice = (SystemWeightParams)command.Params;
                c.InvokeSuccessAction();
            } else 
            {
                InvokeError(command, commandResponseCode);
            }
        } 
    }
}
