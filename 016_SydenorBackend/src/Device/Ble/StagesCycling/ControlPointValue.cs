/*
 * Parses a notification from the Stages read characteristic into its first byte as an operation
 * code, the rest as payload, and, for the weight operation, decoded rider and bike weights. Bad
 * input is rejected by throwing from the constructor; the result code is always success.
 */
namespace Sydenor.Backend.Device.Ble.StagesCycling {
    using System;
    using System.Linq;
    using Characteristic;
    using Device.Commands;
    using Device.Ble.Extension;
    using global::PeldaRia.Utils;

    public class ControlPointValue : BaseCharacteristicValue {
        public OperationCode OperationCode { get; }
        public byte[] ResponseData { get; }
        public SystemWeightParams SystemWeightParams { get; }

        public ControlPointValue(byte[] data): base(BleApi.Characteristics.StagesRead, data) {
            if (data == null || data.Length == 0) {
                throw new ArgumentException($"Invalid data for {Id.ToLogString()} {data?.ToHexString()}.",
                    nameof(data));
            }

            OperationCode = (OperationCode) BitConvertHelper.ToUInt8(data, 0);
            // Everything after the operation code byte; this is empty when the notification is a
            // single byte.
            ResponseData = data.Skip(1).ToArray();
            if (OperationCode == OperationCode.GetSetWeight) {
                // A weight reply must carry five bytes after the operation code. The first is
                // skipped, and the remaining four go to SystemWeightParams.
                if (ResponseData.Length != 5) {
                    throw new ArgumentException($"Invalid data for {Id.ToLogString()}; " +
                                                $"OpCode: {OperationCode}, Data: {ResponseData.ToHexString()}.", nameof(ResponseData));
                }
                SystemWeightParams = new SystemWeightParams(ResponseData.Skip(1).ToArray());
            }
        }
        
        public override CommandResponseCode ToDeviceCommandResponseCode() => CommandResponseCode.Success;
    }
}
