/*
 * Runs the Running Speed and Cadence service. The constructor registers speed and cadence
 * capabilities. After characteristics are discovered, the service subscribes to the Measurement
 * characteristic and reads Sensor Location once. The service reports ready only after the
 * Measurement subscription callback sets its flag. Each measurement notification is parsed and its
 * speed recorded as is. Cadence goes through RunningCadenceHelper before it is recorded, and the
 * parsed value is then raised as a characteristic change. No commands are supported.
 */
using System.Collections.Generic;
using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Ble.Extension;
using Sydenor.Backend.Device.Ble.HwInterface;
using Sydenor.Backend.Device.Ble.Scan;
using Sydenor.Backend.Device.Ble.Service;
using Sydenor.Backend.Device.Commands;

namespace Sydenor.Backend.Device.Ble.Rsc
{
    public class RscService : BleService
    {
        /// <summary>
        /// Stays null until a Sensor Location read succeeds.
        /// </summary>
        public SensorLocation? SensorLocation;
        private bool rscMeasurementCharacteristicSubscribed;
        /// <summary>
        /// Each service instance creates its own helper, so cadence handling is never shared
        /// between sensors.
        /// </summary>
        private RunningCadenceHelper cadenceHelper;

        internal RscService(BleServiceInfo service, IDeviceEnvironment settings, IBleHwInterface hwInterface, ServiceStateChanged serviceStateChanged,  ServiceCapabilitiesUpdated serviceCapabilitiesUpdated) 
            : base(service, settings, hwInterface, serviceStateChanged, serviceCapabilitiesUpdated, FixType.None)
        {
            CheckAndAddCapabilities(SydenorAttribute.Speed, DeviceSourceType.RunningSpeed, false);
            CheckAndAddCapabilities(SydenorAttribute.Cadence, DeviceSourceType.RunningCadence, false);

            this.cadenceHelper = new RunningCadenceHelper();
        }
        protected override bool CheckState()
        {
            // Sensor Location is not part of readiness, so a failed location read does not keep
            // the service from becoming ready.
            return rscMeasurementCharacteristicSubscribed;
        }

        protected override void CharacteristicsDiscovered(BleResponse<List<BleCharacteristicInfo>> response)
        {
            response.Data.ForEach(characteristic =>
            {
                if (characteristic.MatchGuid(BleApi.Characteristics.RscMeasurement))
                {
                    SubscribeCharacteristic(characteristic, RscMeasurementCharacteristicSubscribed, RscMeasurementCharacteristicRead, true);
                }
                else if (characteristic.MatchGuid(BleApi.Characteristics.SensorLocation))
                {
                    ReadCharacteristic(characteristic, SensorLocationCharacteristicRead);
                }
            });
        }

        protected override BleCharacteristicInfo GetCharacteristicForCommandType(Commands.CommandType type)
        {
            // Returns null for every command type, because this service exposes nothing writable.
            return null;
        }

        private void RscMeasurementCharacteristicSubscribed(IBleHwInterface hwInterface, BleCharacteristicInfo characteristic, BleResponse response)
        {
            this.rscMeasurementCharacteristicSubscribed = true;
            // The flag must be set before CheckAndSetState, because the base state check reads it
            // through CheckState.
            CheckAndSetState();
        }

        private void RscMeasurementCharacteristicRead(IBleHwInterface hwInterface, BleCharacteristicInfo characteristic, BleResponse<byte[]> response)
        {
            // Leaves early on any non-Success result or a null parsed value, so no speed or
            // cadence is recorded for a bad notification.
            if (CheckCharacteristicResponse(characteristic, response, (info, bleResponse) => new MeasurementValue(response.Data),
                out MeasurementValue data) != CommandResponseCode.Success || data == null)
                return;

            RecordValue(SydenorAttribute.Speed, data.Speed);
            RecordValue(SydenorAttribute.Cadence, cadenceHelper.GetCadence(data.Cadence));

            InvokeCharacteristicChanged(data);
        }

        private void SensorLocationCharacteristicRead(IBleHwInterface hwInterface, BleCharacteristicInfo characteristic, BleResponse<byte[]> response)
        {
            if (CheckCharacteristicResponse(characteristic, response, (info, bleResponse) => new SensorLocationValue(response.Data),
                out SensorLocationValue data) != CommandResponseCode.Success)
                return;

            this.SensorLocation = data.SensorLocation;

            InvokeCharacteristicChanged(data);
        }
    }
}
