/*
 * Parses a reply from the SC control point characteristic into the op code it answers, its result
 * code and, for a sensor-location request, the trailing bytes. It then maps the result to the
 * device-wide command response code and exposes those trailing bytes as sensor locations. Only
 * response-code frames are accepted; any other frame throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeldaRia.Utils;
using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Ble.Extension;
using Sydenor.Backend.Device.Commands;

namespace Sydenor.Backend.Device.Ble.Csc
{
    public class ControlPointValue : BaseCharacteristicValue
    {
        public ControlPointOpCodes RequestOpCode { get; }
        public ControlPointResponseValue ResponseValue { get; }
        public byte[] ResponseParameter { get; }

        /// <summary>
        /// Layout: byte 0 is the response op code, byte 1 the op code of the request being
        /// answered, byte 2 the result, and bytes 3 onward the parameter.
        /// </summary>
        public ControlPointValue(byte[] data)
            : base(BleApi.Characteristics.ScControlPoint, data)
        {
            if (data == null || data.Length < 3)
            {
                throw new ArgumentException($"Invalid data for {Id.ToLogString()} {data?.ToHexString()}.", nameof(data));
            }

            var opCode = (ControlPointOpCodes)BitConvertHelper.ToUInt8(data, 0);

            if (opCode == ControlPointOpCodes.ResponseCode)
            {
                RequestOpCode = (ControlPointOpCodes)BitConvertHelper.ToUInt8(data, 1);
                ResponseValue = (ControlPointResponseValue)BitConvertHelper.ToUInt8(data, 2);

                // For example, a 5-byte reply to RequestSupportedSensorLocations keeps bytes 3 and
                // 4. For other requests, or a 3-byte reply, ResponseParameter stays null.
                if (RequestOpCode == ControlPointOpCodes.RequestSupportedSensorLocations && data.Length > 3)
                {
                    ResponseParameter = new byte[data.Length - 3];
                    Array.Copy(data, 3, ResponseParameter, 0, ResponseParameter.Length);
                }
            }
            else
            {
                throw new ArgumentException($"Invalid ScControlPoint op code received: {opCode}, should be {ControlPointOpCodes.ResponseCode}\n"
                                            + data.ToHexString() + ".", nameof(data));
            }
        }

        public override CommandResponseCode ToDeviceCommandResponseCode()
        {
            switch (ResponseValue)
            {
                case ControlPointResponseValue.Success:
                    return CommandResponseCode.Success;
                case ControlPointResponseValue.NotSupported:
                    return CommandResponseCode.NotSupported;
                case ControlPointResponseValue.InvalidParameter:
                    return CommandResponseCode.InvalidParameter;
                case ControlPointResponseValue.OperationFailed:
                    return CommandResponseCode.OperationFailed;
                // Result values not listed here, including ones with no enum name, become
                // UnexpectedResult.
                default:
                    return CommandResponseCode.UnexpectedResult;
            }
        }

        public IEnumerable<SensorLocation> SupportedSensorLocation
        {
            get
            {
                // Null means the reply answered another request; an empty list means the
                // sensor-location reply carried no locations.
                if (RequestOpCode != ControlPointOpCodes.RequestSupportedSensorLocations)
                {
                    return null;
                }

                return ResponseParameter?.Select(b => (SensorLocation)b) ?? new List<SensorLocation>();
            }
        }
    }
}
