/*
 * Runs the Stages BLE service and offers one command, setting system weight, which is written to
 * the write characteristic. Discovery subscribes to the read characteristic and fails the service
 * unless both characteristics exist. The service becomes ready once that subscription succeeds.
 * Notifications are parsed into ControlPointValue, and a weight reply refreshes the cached device
 * weight. A write is skipped when the cached device weight equals the request and the last write
 * was within ten seconds.
 */
namespace Sydenor.Backend.Device.Ble.StagesCycling
{
    using System;
    using System.Collections.Generic;
    using Characteristic;
    using Device.Ble.Service;
    using Device.Commands;
    using HwInterface;
    using NLog;
    using global::PeldaRia.Logging;
    using global::PeldaRia.Maths;
    using global::PeldaRia.Utils;
    using global::PeldaRia.Utils.Clocks;
    using Service;
    using Settings;
    using Logging;

    public class StagesService : BleService {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Debug logging needs both the logger's debug level and the Stages-specific config flag.
        /// </summary>
        private static bool Debug => Log.IsDebugEnabled && AppConfig.Devices.DebugBleStages;

        private BleCharacteristicInfo stagesReadCharacteristic;
        private BleCharacteristicInfo stagesWriteCharacteristic;

        private bool readCharacteristicSubscribed;
        /// <summary>
        /// Last weight decoded from a device reply. It stays null until the first reply arrives, so
        /// Equals fails and the first set-weight always writes.
        /// </summary>
        private SystemWeightParams systemWeightOnDevice;

        /// <summary>
        /// Clock time of the last completed weight write. MinValue plus ten seconds stays below any
        /// later Clock.Now, so the interval check passes until a write completes.
        /// </summary>
        private TimeSpan weightSend = TimeSpan.MinValue;
        private static readonly TimeSpan WeightSendInterval = TimeSpan.FromSeconds(10);

        public StagesService(BleServiceInfo serviceInfo, IDeviceEnvironment settings, IBleHwInterface hwInterface, ServiceStateChanged serviceStateChanged, ServiceCapabilitiesUpdated serviceCapabilitiesUpdated) : base(serviceInfo, settings, hwInterface, serviceStateChanged, serviceCapabilitiesUpdated, FixType.None) {
        }

        public override bool SendCommand(Command command) {
            var characteristic = CheckServiceCanSendCommand(command);
            if (characteristic == null)
                return false;
            if (command.Type == CommandType.SetSystemWeight) {
                // The weight parameters are built from the environment's user and bike weights,
                // clamped by SystemWeightParams.
                return this.ProcessBasicCommand(command, characteristic, () => new SystemWeightParams(settings), SendSetSystemWeight);
            } else {
                return base.SendCommand(command);
            }
        }

        protected override BleCharacteristicInfo GetCharacteristicForCommandType(CommandType type) {
            if (type == CommandType.SetSystemWeight)
                return stagesWriteCharacteristic;
            return null;
        }

        /// <summary>
        /// Finding the write characteristic enables the set-weight command. The read characteristic
        /// is subscribed so its notifications reach ReadCharacteristicRead.
        /// </summary>
        protected override void CharacteristicsDiscovered(BleResponse<List<BleCharacteristicInfo>> response) {
            response.Data.ForEach(characteristic => {
                if (characteristic.MatchGuid(BleApi.Characteristics.StagesWrite)) {
                    AddSupportedCommand(CommandType.SetSystemWeight);
                    stagesWriteCharacteristic = characteristic;
                } else if (characteristic.MatchGuid(BleApi.Characteristics.StagesRead)) {
                    SubscribeCharacteristic(characteristic, ReadCharacteristicSubscribed, ReadCharacteristicRead, true);
                    stagesReadCharacteristic = characteristic;
                }
            });
            // Both characteristics are required; a device missing either one fails the service.
            if (stagesWriteCharacteristic == null || stagesReadCharacteristic == null) {
                State = ServiceState.Failed;
            }
        }

        private void ReadCharacteristicSubscribed(IBleHwInterface source, BleCharacteristicInfo characteristic, BleResponse response) {
            readCharacteristicSubscribed = true;
            CheckAndSetState();
        }
        
        private void ReadCharacteristicRead(IBleHwInterface source, BleCharacteristicInfo characteristic,
            BleResponse<byte[]> response) {
            // Any pending command on the write characteristic is taken out before parsing, so a
            // parse failure can report its error to that command.
            var processData = GetAndRemoveCommand(stagesWriteCharacteristic);

            var responseCode = CheckCharacteristicResponse<ControlPointValue>(characteristic, response,
                (info, bleResponse) => new ControlPointValue(bleResponse.Data), out var value);
            if (processData?.Command == null && Debug)
                Log.Debug("[{Device}] Read unsolicited message: {Response}", characteristic.ToLogObject(), response.Data.ToHexString());
            
            var command = processData?.Command;
            if (responseCode != CommandResponseCode.Success) {
                BleService.InvokeError(processData, responseCode);
                return;
            }
            // A weight reply updates the cache even when it arrives unsolicited. Only a pending
            // set-weight command is completed by it.
            if (value.OperationCode == OperationCode.GetSetWeight) {
                systemWeightOnDevice = value.SystemWeightParams;
                if (command?.Type == CommandType.SetSystemWeight)
                    command.InvokeSuccessAction();
            }
        }

        protected override bool CheckState() {
            // Readiness depends only on the read subscription; the presence of the write
            // characteristic is enforced at discovery.
            return readCharacteristicSubscribed;
        }

        private bool NeedsSendWeight(SystemWeightParams actual, SystemWeightParams newValue) {
            // Suppose the device reports 75.00/10.00. An equal request is resent only once more
            // than ten seconds have passed since the last write. A request of 76.00/10.00 is sent
            // immediately.
            return !Equals(actual, newValue) || weightSend + WeightSendInterval < Clock.Now;
        }

        private bool SendSetSystemWeight(Command command, BleCharacteristicInfo characteristic, SystemWeightParams systemWeightParams) {
            if (NeedsSendWeight(systemWeightOnDevice, systemWeightParams)) {
                // The send time is recorded in the write callback, so the ten-second throttle
                // counts from the completed write.
                return WriteCharacteristic(characteristic, StagesFactory.SetSystemWeightPacket(systemWeightParams), 
                    BleCharacteristicWriteType.WriteWithoutResponse, (hw, info, response) => {
                        weightSend = Clock.Now;
                        if (Debug)
                            Log.Debug("[{Device}] Send weight: {Response}", characteristic.ToLogObject(), systemWeightParams.ByteData.ToHexString());
                    });
            }
            // The command completes successfully whether or not a packet was written, without
            // waiting for the device's weight reply.
            RemoveAndInvokeCommandSuccess(command, characteristic);
            return true;
        }
    }
}
