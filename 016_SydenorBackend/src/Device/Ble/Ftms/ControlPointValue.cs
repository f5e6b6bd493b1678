/*
 * Parses a fitness machine control point response into the echoed request op code, a result value
 * and optional typed parameters. The first byte must be the response op code, and data that is
 * null or shorter than three bytes throws ArgumentException. The bytes after the result are passed
 * to one of the params classes chosen by the echoed request. Each params object stays null when
 * too few bytes follow. ToDeviceCommandResponseCode exposes the result through the shared
 * extension mapping.
 */
using System;
using System.Linq;
using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Ble.Extension;
using Sydenor.Backend.Device.Commands;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ble.Ftms
{
    public class ControlPointValue : BaseCharacteristicValue
    {
        public ControlPointOpCode ResponseCode { get; }
        public ControlPointOpCode RequestCode { get; }
        public ControlPointResponseValue Result { get; }
        public byte[] Parameters { get; }
        
        public PowerParams PowerParams { get; }
        /// <summary>
        /// These accessors return null whenever the matching params object was not parsed.
        /// </summary>
        public short? Power => PowerParams?.Power;
        public CircumferenceParams CircumferenceParams { get; }
        public double? Circumference => CircumferenceParams?.Circumference;
        public SlopeParams SlopeParams { get; }
        public double? Slope => SlopeParams?.Slope;
        public SpinDownParams SpinDownParams { get; }

        public ControlPointValue(byte[] data) : base(BleApi.Characteristics.FitnessMachineControlPoint, data)
        {
            if (data == null || data.Length < 3)
            {
                throw new ArgumentException($"Invalid data for {Id.ToLogString()} {data?.ToHexString()}.", nameof(data));
            }

            ResponseCode = (ControlPointOpCode) data.ToUInt8(0);
            if (ResponseCode == ControlPointOpCode.ResponseOpCode)
            {
                RequestCode = (ControlPointOpCode) data.ToUInt8(1);
                Result = (ControlPointResponseValue) data.ToUInt8(2);
                // Result bytes above 5 are collapsed to Reserved and parsing stops there, so
                // Parameters stays null even if more bytes follow.
                if ((byte)Result > 5)
                {
                    Result = ControlPointResponseValue.Reserved;
                    return;
                }
                if (data.Length == 3)
                {
                    /* No response parameter */
                    return;
                }
                // Everything after the result byte is kept raw in Parameters. For example, a
                // five-byte response to a TargetPower request leaves the last two bytes here, and
                // those bytes become PowerParams.
                Parameters = data.Skip(3).ToArray();
                switch(RequestCode)
                {
                    case ControlPointOpCode.TargetPower:
                        // Each case takes only the fixed length its params class needs (2, 6, 2 or
                        // 4 bytes) and ignores any extra bytes. Any other request code leaves all
                        // params null.
                        if (Parameters.Length > 1)
                        {
                            PowerParams = new PowerParams(Parameters.Take(2).ToArray());
                        }
                        break;
                    case ControlPointOpCode.IndoorBikeSimulationParameter:
                        if (Parameters.Length > 5)
                        {
                            SlopeParams = new SlopeParams(Parameters.Take(6).ToArray());
                        }
                        break;
                    case ControlPointOpCode.WheelCircumference:
                        if (Parameters.Length > 1)
                        {
                            CircumferenceParams = new CircumferenceParams(Parameters.Take(2).ToArray());
                        }
                        break;
                    case ControlPointOpCode.SpinDown:
                        if (Parameters.Length > 3)
                        {
                            SpinDownParams = new SpinDownParams(Parameters.Take(4).ToArray());
                        }
                        break;
                }
            }
            else
            {
                throw new ArgumentException($"Invalid FtmsControlPointResponseValue op code received: {ResponseCode}, " +
                                            $"should be {ControlPointOpCode.ResponseOpCode}\n" +
                                            $"{data.ToHexString()}.", nameof(data));
            }
        }

        /// <summary>
        /// The result is mapped the same way whether or not parameters were parsed.
        /// </summary>
        public override CommandResponseCode ToDeviceCommandResponseCode()
        {
            return Result.ToDeviceCommandResponseCode();
        }
    }
}
