/*
 * Parses a control-point value. Byte 0 equal to 1 marks a response, which then carries the request
 * opcode at byte 1, a result code at byte 2, an optional status at byte 3 and any payload from
 * byte 4. Responses to SetErgMode or SetGrade with at least two payload bytes are further parsed
 * into PowerParams or SlopeParams. ToDeviceCommandResponseCode maps the result to a generic
 * CommandResponseCode.
 */
using System;
using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Ble.Extension;
using Sydenor.Backend.Device.Commands;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ble.Wahoo
{
	public class ControlPointValue : BaseCharacteristicValue
	{
		private readonly ControlPointOpCode requestCode;

		public bool IsResponse { get; }

		public ResponseCode ResponseCode { get; }

		public ResponseStatusCode? ResponseStatus { get; }

		public byte[] ResponseData { get; }

		public PowerParams PowerParams { get; }

		public ushort? TargetPower => PowerParams?.Power;

		public SlopeParams SlopeParams { get; }

		public double? TargetSlope => SlopeParams?.Slope;

		/// <summary>
		/// For a value that is not a response, this returns the enum default instead of an opcode.
		/// </summary>
		public ControlPointOpCode RequestCode
		{
			get
			{
				if (IsResponse)
				{
					return requestCode;
				}
				return default;
			}
		}

		public ControlPointValue(byte[] data)
			: base(BleApi.Characteristics.WahooControlPoint, data)
		{
			if (data == null || data.Length == 0)
			{
				throw new ArgumentException($"Invalid data for {Id.ToLogString()} {data?.ToHexString()}.", "data");
			}
			IsResponse = data.ToUInt8(0) == 1;
			// A non-response keeps every response property at its default, with ResponseStatus and
			// ResponseData null.
			if (!IsResponse)
			{
				return;
			}
			if (data.Length < 3)
			{
				throw new ArgumentException($"Invalid data for {Id.ToLogString()}. " + $"If Response code is {ControlPointOpCode.Response}, " + "data must contain at least 3 bytes " + data.ToHexString() + ".", "data");
			}
			requestCode = (ControlPointOpCode)data.ToUInt8(1);
			ResponseCode = (ResponseCode)data.ToUInt8(2);
			// Exactly three bytes means no status and no payload, so ResponseStatus and
			// ResponseData stay null.
			if (data.Length == 3)
			{
				return;
			}
			ResponseStatus = (ResponseStatusCode)data.ToUInt8(3);
			// Example: a 6-byte response gives payloadLength 2 and copies bytes 4 and 5.
			int payloadLength = data.Length - 4;
			ResponseData = new byte[payloadLength];
			Array.Copy(data, 4, ResponseData, 0, payloadLength);
			switch (RequestCode)
			{
			case ControlPointOpCode.SetSimMode:
			case ControlPointOpCode.SetCrr:
			case ControlPointOpCode.SetCw:
				break;
			case ControlPointOpCode.SetErgMode:
				// A payload of one byte or none leaves PowerParams, and so TargetPower, null.
				if (ResponseData.Length > 1)
				{
					PowerParams = new PowerParams(ResponseData);
				}
				break;
			case ControlPointOpCode.SetGrade:
				if (ResponseData.Length > 1)
				{
					SlopeParams = new SlopeParams(ResponseData);
				}
				break;
			}
		}

		public override CommandResponseCode ToDeviceCommandResponseCode()
		{
			switch (ResponseCode)
			{
			case ResponseCode.Success:
				return CommandResponseCode.Success;
			case ResponseCode.OperationNotSupported:
				return CommandResponseCode.NotSupported;
			case ResponseCode.AuthenticateFailed:
				return CommandResponseCode.OperationFailed;
			case ResponseCode.TrainerError:
				// A trainer error with no status byte, or with a status not listed here, maps to
				// UnexpectedResult.
				if (ResponseStatus.HasValue)
				{
					switch (ResponseStatus.GetValueOrDefault())
					{
					case ResponseStatusCode.InvalidParam:
					case ResponseStatusCode.RangeError:
						return CommandResponseCode.InvalidParameter;
					case ResponseStatusCode.WrongMode:
					case ResponseStatusCode.WrongState:
						return CommandResponseCode.OperationFailed;
					}
				}
				return CommandResponseCode.UnexpectedResult;
			default:
				return CommandResponseCode.UnexpectedResult;
			}
		}
	}
}
