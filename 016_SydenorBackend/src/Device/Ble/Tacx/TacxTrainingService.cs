/*
 * Sets up Tacx internal shifting over BLE as a chain of callbacks. The chain reads the feature
 * flags and, if gear configuration requests and gear status are both supported, subscribes to the
 * control point. It then requests the front gear configuration, requests the rear one when that
 * reply arrives, and finally subscribes to gear status. Each gear status is converted by
 * TacxGearTeethProcessor into a VirtualGear, and every change is published as
 * NativeGearChangedMessage. A failed read, failed request or unsuccessful control point reply sets
 * the state to Failed. Devices without shifting support become Ready with no gear, and the service
 * accepts no commands.
 */
namespace Sydenor.Backend.Device.Ble.Tacx {
    using System;
    using System.Collections.Generic;
    using Caliburn.Micro;
    using Device.Ble.Characteristic;
    using Device.Ble.HwInterface;
    using Device.Ble.Service;
    using Device.Commands;
    using Device.Logging;
    using Device.Shifting.Message;
    using Device.Shifting.VirtualGearing;
    using Backend.Logging;
    using NLog;
    using global::PeldaRia.Logging;
    using global::PeldaRia.Utils;
    using Settings;
    using Utils.IO;

    public class TacxTrainingService : BleService {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        private static bool Debug => Log.IsDebugEnabled && AppConfig.Devices.DebugBleTacx;

        /// <summary>
        /// Single-byte request opcodes written to the control point; the replies arrive as control
        /// point notifications.
        /// </summary>
        private const byte RequestFrontGearConfCode = 4;
        private const byte RequestRearGearConfCode = 5;

        /// <summary>
        /// Fed the front reply, then the rear reply, then each gear status, in that order by the
        /// callback chain.
        /// </summary>
        private readonly TacxGearTeethProcessor gearTeethProcessor = new TacxGearTeethProcessor();

        private BleCharacteristicInfo controlPointCharacteristic;
        private BleCharacteristicInfo gearStatusCharacteristic;
        private readonly IEventAggregator messenger;
        private bool gearStatusSubscribed;

        /// <summary>
        /// Starts non-null so CheckState can pass. It is set to null only when the device lacks
        /// shifting support.
        /// </summary>
        private VirtualGear CurrentGearIndicator { get; set; } = VirtualGear.WithIndexes(0, 0);

        public TacxTrainingService (BleServiceInfo serviceInfo, IDeviceEnvironment settings,
            IBleHwInterface hwInterface, ServiceStateChanged serviceStateChanged, ServiceCapabilitiesUpdated serviceCapabilitiesUpdated,
            IEventAggregator messenger,
            FixType fixesToApply = FixType.None) :
            base(serviceInfo, settings, hwInterface, serviceStateChanged, serviceCapabilitiesUpdated, fixesToApply) {
            this.messenger = messenger ?? throw new ArgumentNullException(nameof(messenger));
        }

        /// <summary>
        /// Only the feature flags read starts the chain; the control point and gear status
        /// characteristics are just stored here. Gear status presence alone advertises
        /// InternalShifting.
        /// </summary>
        protected override void CharacteristicsDiscovered(BleResponse<List<BleCharacteristicInfo>> response) {
            response.Data.ForEach(characteristic => {
                if (characteristic.MatchGuid(BleApi.Characteristics.TacxTrainingFeatureFlagsCharacteristic)) {
                    ReadCharacteristic(characteristic, FeatureFlagsCharacteristicRead);
                } else if (characteristic.MatchGuid(BleApi.Characteristics.TacxTraininControlPointCharacteristic)) {
                    controlPointCharacteristic = characteristic;
                } else if (characteristic.MatchGuid(BleApi.Characteristics.TacxTrainingGearStatusCharacteristic)) {
                    gearStatusCharacteristic = characteristic;
                    AddSupportedCapability(DeviceCapability.InternalShifting);
                }
            });
        }

        private void StatusCharacteristicRead(IBleHwInterface hwInterface, BleCharacteristicInfo characteristic,
            BleResponse<byte[]> response) {
            if (Debug)
                Log.Debug("[{Device}] Tacx gear status read: {Data}", characteristic.ToLogObject(), response?.Data?.ToHexString());
            // A failed status notification is only logged; the state and the current gear are left
            // unchanged.
            if (response?.IsSuccess == true && response.Data != null) {
                var gear = gearTeethProcessor.ProcessCurrentStatus(response.Data, CurrentGearIndicator);
                // A message is published only when the processor yields a gear different from the
                // current one, and readiness is re-checked after each change.
                if (gear != null && gear != CurrentGearIndicator) {
                    CurrentGearIndicator = gear;
                    messenger?.PublishOnBackgroundThread(new NativeGearChangedMessage(gear));
                    CheckAndSetState();
                    if (Debug)
                        Log.Debug("[{Device}] new status data: {@StatusData}", characteristic.ToLogObject(), CurrentGearIndicator);
                }
            } else {
                Log.Warn("[{Device}] Tacx gear status read failed", characteristic.ToLogObject());
            }
        }

        private void StatusCharacteristicSubscribed(IBleHwInterface hwInterface, BleCharacteristicInfo characteristic, BleResponse response) {
            if (Debug)
                Log.Debug("[{Device}] Tacx gear status subscribed", characteristic.ToLogObject());
            // CheckState also needs both characteristics and a non-null gear indicator before the
            // service becomes ready.
            gearStatusSubscribed = true;
            CheckAndSetState();
        }

        private void FeatureFlagsCharacteristicRead(IBleHwInterface hwInterface, BleCharacteristicInfo characteristic,
            BleResponse<byte[]> response) {
            if (Debug)
                Log.Debug("[{Device}] Tacx feature flags read: {Data}", characteristic.ToLogObject(), response?.Data?.ToHexString());

            // A failed or empty feature read ends the chain with the service Failed.
            if (response?.IsSuccess != true || response.Data == null) {
                State = ServiceState.Failed;
                Log.Warn("[{Device}] Tacx feature flags read failed", characteristic.ToLogObject());
                return;
            }

            var responseCode = CheckCharacteristicResponse<TacxFeatureValue>(characteristic, response,
                (info, bleResponse) => new TacxFeatureValue(response.Data), out var value);
            if (Debug)
                Log.Debug("[{Device}] Tacx feature flags read: {Data}]", characteristic.ToLogObject(), value.ToString());

            if (responseCode != CommandResponseCode.Success) {
                Log.Warn("[{Device}] Reading feature flags was not success", characteristic.ToLogObject());
                State = ServiceState.Failed;
                return;
            }

            // Both features are required; if either is missing, shifting setup is skipped.
            if (value.GearConfigurationRequestSupport && value.GearStatusSupport) {
                SubscribeCharacteristic(controlPointCharacteristic, ControlPointCharacteristicSubscribed, ControlPointCharacteristicRead, true);
            } else {
                Log.Info("[{Device}] Tacx device does not support gear configuration (shifting)", characteristic.ToLogObject());
                // With a null gear indicator CheckState stays false, so readiness is set here
                // directly.
                CurrentGearIndicator = null;
                State = ServiceState.Ready;
            }
        }

        private void ControlPointCharacteristicRead(IBleHwInterface hwInterface, BleCharacteristicInfo characteristic,
            BleResponse<byte[]> response) {
            if (Debug)
                Log.Debug("[{Device}] control point data: {Data}", characteristic.ToLogObject(), response?.Data?.ToHexString());
            var responseCode = CheckCharacteristicResponse<ControlPointValue>(characteristic, response,
                (info, bleResponse) => new ControlPointValue(bleResponse.Data), out var value);
            // Both the characteristic check and the control point's own result code must be
            // success.
            if (responseCode != CommandResponseCode.Success || value.Result != ControlPointResponseOpCode.Success) {
                Log.Warn("[{Device}] Reading ControlPoint was not success", characteristic.ToLogObject());
                State = ServiceState.Failed;
                return;
            }

            switch (value.RequestCode) {
                case ControlPointOpCode.RequestFronGearConf:
                    gearTeethProcessor.ProcessFrontGearConf(value.Parameters);
                    // The front configuration reply triggers the rear request. If that request
                    // isn't accepted, the service fails and the chain stops.
                    if (SendRequestControl(RequestRearGearConfCode)) {
                        if (Debug)
                            Log.Debug("[{Device}] Tacx - RequestRearGearConf was sent", characteristic.ToLogObject());
                    } else {
                        Log.Warn("[{Device}] Tacx - RequestRearGearConf was not sent", characteristic.ToLogObject());
                        State = ServiceState.Failed;
                        return;
                    }

                    break;
                case ControlPointOpCode.RequestRearGearConf:
                    gearTeethProcessor.ProcessRearGearConf(value.Parameters);
                    // Gear status is subscribed only after both configurations have been
                    // processed, so every status is converted with both available.
                    SubscribeCharacteristic(gearStatusCharacteristic, StatusCharacteristicSubscribed, StatusCharacteristicRead, true);
                    break;
                // Unknown request codes are logged and ignored without changing state.
                default:
                    Log.Warn("[{Device}] ControlPoint return unsupported response for RequestCode: {RequestCode}",
                        characteristic.ToLogObject(), value.RequestCode);
                    break;
            }
        }

        private void ControlPointCharacteristicSubscribed(IBleHwInterface hwInterface, BleCharacteristicInfo characteristic, BleResponse response) {
            // The subscription callback sends the first request of the chain.
            if (SendRequestControl(RequestFrontGearConfCode)) {
                if (Debug)
                    Log.Debug("[{Device}] Tacx gear status subscribed and RequestFronGearConf was sent", characteristic.ToLogObject());
            } else {
                Log.Warn("[{Device}] Tacx gear status subscribed and RequestFronGearConf was not sent", characteristic.ToLogObject());
                State = ServiceState.Failed;
            }
        }

        /// <summary>
        /// Returns whether the write was accepted. A write that fails later is only logged from the
        /// callback, and the state is not changed there.
        /// </summary>
        private bool SendRequestControl(byte opCode) {
            using (var memoryStream = new MemoryStreamWriter()) {
                memoryStream.Write(opCode);
                return WriteCharacteristicRaw(controlPointCharacteristic, memoryStream.GetBytes(), BleCharacteristicWriteType.WriteWithResponse,
                    (hw, info, response) => {
                        if (!response.IsSuccess) {
                            Log.OncePerApp(ServiceInfo, response.Error)?.Error("[{Devie}] Error: {Error}", ServiceInfo.ToLogObject(), response.Error.ToString());
                        }
                    });
            }
        }

        protected override BleCharacteristicInfo GetCharacteristicForCommandType(CommandType type) {
            // Every command type is refused with a warning, so no command ever finds a
            // characteristic.
            Log.Warn("[{Device}] Tacx Training Service does not support commands [CommandType: {CommandType}]", ServiceInfo.ToLogObject(), type);
            return null;
        }

        protected override bool CheckState() {
            // Ready requires both characteristics, a completed gear status subscription, and a
            // non-null gear indicator.
            return controlPointCharacteristic != null && gearStatusCharacteristic != null && gearStatusSubscribed && CurrentGearIndicator != null;
        }
    }
}
