/*
 * Parses a Cycling Power control point response frame and exposes which request it answers, the
 * result code and any trailing parameter bytes. The constructor checks and splits the frame.
 * ToDeviceCommandResponseCode turns the result into the shared command code. The two computed
 * properties decode the parameter bytes only when the frame answers the matching request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Device.Ble.Extension;
using Sydenor.Backend.Device.Commands;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ble.CyclingPower
{
	public class ControlPointValue : Ble.Characteristic.BaseCharacteristicValue
	{
		public ControlPointOpCodes RequestOpCode { get; }

		public ControlPointResponseValue ResponseValue { get; }

		public byte[] ResponseParameter { get; }

		public ControlPointValue(byte[] data) : base(BleApi.Characteristics.CyclingPowerControlPoint, data)
		{
			// Three bytes is the shortest frame: the response opcode, the echoed request opcode
			// and the result.
			if (data == null || data.Length < 3)
			{
				throw new ArgumentException($"Invalid data for {Id.ToLogString()} {data?.ToHexString()}.", nameof(data));
			}

			var opCode = (ControlPointOpCodes)BitConvertHelper.ToUInt8(data, 0);
			if (opCode == ControlPointOpCodes.ResponseCode)
			{
				RequestOpCode = (ControlPointOpCodes)BitConvertHelper.ToUInt8(data, 1);
				ResponseValue = (ControlPointResponseValue)BitConvertHelper.ToUInt8(data, 2);
				// ResponseParameter stays null when the frame is exactly three bytes long.
				if (data.Length > 3)
				{
					ResponseParameter = new byte[data.Length - 3];
					Array.Copy(data, 3, ResponseParameter, 0, ResponseParameter.Length);
				}
			}
			else
			{
				throw new ArgumentException($"Invalid CyclingPowerControlPointResponseValue op code received: {opCode}, " +
												$"should be {Csc.ControlPointOpCodes.ResponseCode}" +
												$"{data.ToHexString()}.", nameof(data));
			}
		}

		/// <summary>
		/// Any result value other than the four listed maps to UnexpectedResult.
		/// </summary>
		public override CommandResponseCode ToDeviceCommandResponseCode() => ResponseValue switch
		{
			ControlPointResponseValue.Success => CommandResponseCode.Success,
			ControlPointResponseValue.NotSupported => CommandResponseCode.NotSupported,
			ControlPointResponseValue.InvalidParameter => CommandResponseCode.InvalidParameter,
			ControlPointResponseValue.OperationFailed => CommandResponseCode.OperationFailed,
			_ => CommandResponseCode.UnexpectedResult
		};

		/// <summary>
		/// Gives null for responses to any other request; the parameter bytes are parsed with a
		/// required size of 2.
		/// </summary>
		public CrankLengthParams CrankLength => RequestOpCode == ControlPointOpCodes.RequestCrankLength
			? new CrankLengthParams(ResponseParameter, 2)
			: null;

		/// <summary>
		/// Each parameter byte becomes one location, and a matching response with no parameter
		/// bytes gives an empty list. A response to another request gives null.
		/// </summary>
		public IEnumerable<SensorLocation> SupportedSensorLocation =>
			RequestOpCode == ControlPointOpCodes.RequestSupportedSensorLocations
				? ResponseParameter?.Select(b => (SensorLocation)b) ?? new List<SensorLocation>()
				: null;
	}
}
