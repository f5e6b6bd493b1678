/*
 * Parses a Tacx training control point response. The first byte must be the fixed response op
 * code, the second names the request and the third its result, and any further bytes become
 * Parameters. ToDeviceCommandResponseCode then maps that result onto the app's generic command
 * response code.
 */
using System;
using System.Linq;
using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Ble.Extension;
using Sydenor.Backend.Device.Commands;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ble.Tacx
{
    public class ControlPointValue : BaseCharacteristicValue
    {
        private const byte ResponseOpCode = 32;

        public ControlPointValue(byte[] data) : base(BleApi.Characteristics.TacxTraininControlPointCharacteristic, data)
        {
            // Three bytes is the minimum because the response code, request code and result each
            // take one byte; null or shorter data is rejected before any field is read.
            if (data == null || data.Length < 3)
                throw new ArgumentException("Invalid data for " + Id.ToLogString() + " " + data?.ToHexString() + ".", nameof(data));
            
            ResponseCode = BitConvertHelper.ToUInt8(data, 0);
            if(ResponseCode != ResponseOpCode)
                throw new ArgumentException("Invalid FtmsControlPointResponseValue op code received: " + $"{ResponseCode}, " + $"should be {ResponseOpCode}" + data.ToHexString()  + ".", nameof(data));
            
            RequestCode = (ControlPointOpCode)BitConvertHelper.ToUInt8(data, 1);
            Result = (ControlPointResponseOpCode)BitConvertHelper.ToUInt8(data, 2);
            // With exactly three bytes Parameters stays null rather than empty; a four-byte
            // payload gives a one-element array holding the last byte.
            if(data.Length == 3)
                return;
            
            Parameters = data.Skip(3).ToArray();
        }
        
        public byte ResponseCode { get; }
        public ControlPointOpCode RequestCode { get; }
        public ControlPointResponseOpCode Result { get; }
        public Byte[] Parameters { get; }

        public override CommandResponseCode ToDeviceCommandResponseCode()
        {
            // The four known results map one to one; any other result value, including one the
            // enum does not define, becomes UnexpectedResult.
            switch (Result)
            {
                case ControlPointResponseOpCode.Success:
                    return CommandResponseCode.Success;
                case ControlPointResponseOpCode.OpCodeNotSupported:
                    return CommandResponseCode.NotSupported;
                case ControlPointResponseOpCode.InvalidOperand:
                    return CommandResponseCode.InvalidParameter;
                case ControlPointResponseOpCode.OperationFailed:
                    return CommandResponseCode.OperationFailed;
                default:
                    return CommandResponseCode.UnexpectedResult;
            }
        }
    }
}
