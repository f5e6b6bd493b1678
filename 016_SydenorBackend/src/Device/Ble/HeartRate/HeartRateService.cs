/*
 * Runs the heart rate service on a BLE device. When characteristics are discovered, it subscribes
 * to heart rate measurement and reads body sensor location once. The service counts as ready only
 * after the measurement subscription is confirmed; at that point it adds the heart rate capability
 * and re-evaluates its state. Each notification is parsed into a HeartRateMeasurementValue,
 * published as a characteristic change and recorded as a heart rate value. The service handles no
 * commands, and Release unregisters the measurement read handler before the base teardown.
 */
using System.Collections.Generic;
using Sydenor.Backend.Device.Ble.HwInterface;
using Sydenor.Backend.Device.Ble.Service;
using Sydenor.Backend.Device.Commands;

namespace Sydenor.Backend.Device.Ble.HeartRate
{
    public class HeartRateService : BleService
    {
        /// <summary>
        /// Set during discovery and used by both CheckState and Release. Null means the measurement
        /// characteristic was not found.
        /// </summary>
        private BleCharacteristicInfo heartRateCharacteristic;
        /// <summary>
        /// Set only in the subscription callback, so CheckState stays false until the device
        /// confirms the subscription.
        /// </summary>
        private bool hrmSubscribed;

        public BodySensorLocation? BodySensorLocation { get; private set; }

        /// <summary>
        /// Passes FixType.None, so no characteristic fixes apply to this service.
        /// </summary>
        internal HeartRateService(BleServiceInfo service, IBleHwInterface hwInterface, ServiceStateChanged serviceStateChanged, ServiceCapabilitiesUpdated serviceCapabilitiesUpdated) :
            base(service, null, hwInterface, serviceStateChanged, serviceCapabilitiesUpdated, FixType.None)
        {
        }

        public override void Release()
        {
            if (heartRateCharacteristic != null)
            {
                UnregisterCharacteristicReadEvent(heartRateCharacteristic);
            }
            base.Release();
        }
        
        protected override void CharacteristicsDiscovered(BleResponse<List<BleCharacteristicInfo>> response)
        {
            foreach (var characteristic in response.Data)
            {
                if (characteristic.MatchGuid(BleApi.Characteristics.HrMeasurement))
                {
                    heartRateCharacteristic = characteristic;
                    SubscribeCharacteristic(characteristic, HrmCharacteristicSubscribed, HrmCharacteristicRead, true);
                }
                if (characteristic.MatchGuid(BleApi.Characteristics.BodySensorLocation))
                {
                    ReadCharacteristic(characteristic, BodySensorLocationCharacteristicRead);
                }
            }
            // Without a measurement characteristic the service is marked failed, whereas a missing
            // body sensor location does not affect the state.
            if (heartRateCharacteristic == null)
            {
                State = ServiceState.Failed;
            }
        }

        /// <summary>
        /// Returns null for every command type, because this service handles no commands.
        /// </summary>
        protected override BleCharacteristicInfo GetCharacteristicForCommandType(CommandType type)
        {
            return null;
        }

        protected override bool CheckState()
        {
            return heartRateCharacteristic != null && hrmSubscribed;
        }
        
        private void HrmCharacteristicSubscribed(IBleHwInterface hwInterface, BleCharacteristicInfo characteristic, BleResponse response)
        {
            hrmSubscribed = true;
            // The capability is added only once the subscription succeeds, and CheckAndSetState
            // then sees both conditions of CheckState met.
            CheckAndAddCapabilities(SydenorAttribute.HeartRate, DeviceSourceType.HeartRate, false);
            CheckAndSetState();
        }
        
        private void BodySensorLocationCharacteristicRead(IBleHwInterface hwInterface, BleCharacteristicInfo characteristic, BleResponse<byte[]> response)
        {
            // When the check does not report Success, BodySensorLocation keeps its previous value
            // and no change is published.
            if (CheckCharacteristicResponse(characteristic, response, (info, bleResponse) => new BodySensorLocationValue(bleResponse.Data), out BodySensorLocationValue value) != CommandResponseCode.Success)
            {
                return;
            }
            BodySensorLocation = value.SensorLocation;
            InvokeCharacteristicChanged(value);
        }

        private void HrmCharacteristicRead(IBleHwInterface hwInterface, BleCharacteristicInfo characteristic, BleResponse<byte[]> response)
        {
            if (CheckCharacteristicResponse(characteristic, response, (info, bleResponse) => new HeartRateMeasurementValue(bleResponse.Data), out HeartRateMeasurementValue value) != CommandResponseCode.Success)
            {
                return;
            }
            // Listeners get the parsed value before the heart rate is recorded; a failed check
            // skips both steps.
            InvokeCharacteristicChanged(value);
            RecordValue(SydenorAttribute.HeartRate, value.BeatsPerMinute);
        }
    }
}
