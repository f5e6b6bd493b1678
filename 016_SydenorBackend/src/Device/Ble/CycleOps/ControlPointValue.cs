/*
 * Decodes a 10-byte control point reply into typed fields. Bytes 0-1 hold a response code, bytes
 * 2-3 the opcode being answered, and bytes 4-9 a payload that is read according to that opcode.
 * The constructor does all the parsing and throws on a wrong length or an unrecognised response
 * code, so every instance holds one of four accepted codes. ToDeviceCommandResponseCode maps that
 * code onto the generic command result.
 */
using System;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Device.Ble.CycleOps;
using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Ble.Extension;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ble.CycleOps
{
    public class ControlPointValue : BaseCharacteristicValue {
        public ControlPointValue(byte[] data) : base(BleApi.Characteristics.CycleOpsControlPoint, data) {
            // Exactly 10 bytes are required (2 code + 2 opcode + 6 payload); null or any other
            // length throws.
            if (data == null || data.Length != 10) {
                throw new ArgumentException("Invalid data for " + Id.ToLogString() + " " + data?.ToHexString() + ".", nameof(data));
            }

            ResponseCode = (ResponseCode)BitConvertHelper.ToUInt16(data, 0);
            // The raw 16-bit value is made signed before the enum cast, so values above 0x7FFF
            // become negative.
            RequestCommand = (ControlPointOpCode)(short)BitConvertHelper.ToUInt16(data, 2);
            // ResponseData is its own copy of bytes 4-9, so the opcode-specific parsing below uses
            // payload offsets 0-5, not packet offsets.
            ResponseData = new byte[6];
            Array.Copy(data, 4, ResponseData, 0, 6);
    
            // Only these four codes are accepted; any other code throws, even when the opcode
            // would parse.
            if (ResponseCode != ResponseCode.Success && ResponseCode != ResponseCode.OperationFailed && 
                ResponseCode != ResponseCode.OperationNotSupported && ResponseCode != ResponseCode.InvalidParameters)
            {
                throw new ArgumentException($"Unknown {Id.ToLogString()} response code received: {ResponseCode}\n" + data.ToHexString() + ".", nameof(data));
            }

            switch (RequestCommand) {
                case ControlPointOpCode.SetGearRatio:
                case ControlPointOpCode.GetGearRatio:
                    // The gear ratio is sent in hundredths, so a raw 250 gives 2.5. Status keeps
                    // its default for these opcodes.
                    GearRatio = BitConvertHelper.ToUInt16(ResponseData, 0) / 100.0;
                    break;
                case ControlPointOpCode.MeasuredRollDownTimeIndication:
                // These two share a layout: a 16-bit value in payload bytes 0-1 and a status byte
                // at payload byte 5.
                case ControlPointOpCode.GetCalibrationValue:
                    CalibrationValue = BitConvertHelper.ToUInt16(ResponseData, 0);
                    Status = (ResponseStatus)BitConvertHelper.ToUInt8(ResponseData, 5);
                    break;
                case ControlPointOpCode.SetControlAndTarget: {
                    // Byte 0 names the control mode, bytes 1-4 carry its parameters and byte 5 the
                    // status. Only manual power and manual slope are decoded; other modes leave
                    // both parameter objects null.
                    RequestControlType = (ControlType)BitConvertHelper.ToUInt8(ResponseData, 0);
                    var p = new byte[4];
                    Array.Copy(ResponseData, 1, p, 0, 4);
                    Status = (ResponseStatus)BitConvertHelper.ToUInt8(ResponseData, 5);
                    if (RequestControlType == ControlType.ManualPower) {
                        PowerParams = new PowerParams(p);
                    } else if (RequestControlType == ControlType.ManualSlope) {
                        SlopeParams = new SlopeParams(p);
                    }
                    break;
                } 
                // This uses the same layout and decoding as SetControlAndTarget.
                case ControlPointOpCode.GetControlAndTarget: {
                    RequestControlType = (ControlType)BitConvertHelper.ToUInt8(ResponseData, 0);
                    var p = new byte[4];
                    Array.Copy(ResponseData, 1, p, 0, 4);
                    Status = (ResponseStatus)BitConvertHelper.ToUInt8(ResponseData, 5);
                    if (RequestControlType == ControlType.ManualPower) {
                        PowerParams = new PowerParams(p);
                    } else if (RequestControlType == ControlType.ManualSlope) {
                        SlopeParams = new SlopeParams(p);
                    }
                    break;
                }
                // These opcodes, and any opcode not listed, keep only the raw ResponseData, and
                // every nullable value stays null.
                case ControlPointOpCode.GetWheelCircumference: {
                    break;
                }
                case ControlPointOpCode.BeamOutOfBoundsIndication: {
                    break;
                }
                case ControlPointOpCode.SetHubAddress: {
                    break;
                }
                case ControlPointOpCode.GetHubAddress: {
                    break;
                }
                case ControlPointOpCode.PairToHub: {
                    break;
                }
            }
        }

        public override CommandResponseCode ToDeviceCommandResponseCode() {
            switch (ResponseCode) {
                case ResponseCode.Success:
                    return CommandResponseCode.Success;
                case ResponseCode.InvalidParameters:
                    return CommandResponseCode.InvalidParameter;
                case ResponseCode.OperationNotSupported:
                    return CommandResponseCode.NotSupported;
                case ResponseCode.OperationFailed:
                    return CommandResponseCode.OperationFailed;
                default:
                    return CommandResponseCode.UnexpectedResult;
            }
        }
        
        public ResponseCode ResponseCode { get; }
        public ControlPointOpCode RequestCommand { get; }
        public byte[] ResponseData { get; }
        public double? GearRatio { get; }
        public ResponseStatus Status { get; }
        public ushort? CalibrationValue { get; }
        public ControlType RequestControlType { get; }
        public PowerParams PowerParams { get; }
        /// <summary>
        /// These are null when the matching parameter object was not decoded; for example,
        /// TargetSlope is null after a manual power reply.
        /// </summary>
        public short? TargetPower => PowerParams?.Power;
        public SlopeParams SlopeParams { get; }
        public double? TargetSlope => SlopeParams?.Slope;
        public double? TargetWeight => SlopeParams?.UserWeight;
    }
}
