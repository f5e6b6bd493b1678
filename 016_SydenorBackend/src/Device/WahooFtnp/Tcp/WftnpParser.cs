using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Device.WahooFtnp.Tcp.Model;

namespace Sydenor.Backend.Device.WahooFtnp.Tcp
{
	/// <summary>
	/// Provides utility methods for parsing Wahoo Fitness Trainer Network Protocol (WFTNP) messages.
	/// </summary>
	public static class WftnpParser
	{
		/// <summary>
		/// Parses a raw byte array into a WftnpResponse object.
		/// </summary>
		/// <param name="data">The raw byte array containing the WFTNP response.</param>
		/// <returns>A WftnpResponse object.</returns>
		/// <exception cref="ArgumentNullException">Thrown when data is null.</exception>
		/// <exception cref="InvalidOperationException">Thrown when the data is too short to be a valid WFTNP response.</exception>
		public static WftnpResponse ParseResponse(byte[] data)
		{
			if (data == null)
				throw new ArgumentNullException(nameof(data));

			// The fixed header is 6 bytes: version, type, id, response code and a two-byte body
			// length.
			if (data.Length < 6)
			{
				throw new InvalidOperationException($"Response too short: {data.Length} bytes, expected at least {6}");
			}

			var header = new WftnpResponseHeader
			{
				Version = data[0],
				Identifier = (WftnpMessageTypes)data[1],
				Id = data[2],
				ResponseCode = (WftnpMessageResponseCode)data[3],
				BodyLength = BitConverter.ToUInt16(Enumerable.Reverse(new[] { data[4], data[5] }).ToArray(), 0)
			};

			var expectedLength = 6 + header.BodyLength; // 6 is the header size

			// A buffer longer than 6 + BodyLength is accepted, and any bytes past the body are
			// ignored.
			if (data.Length < expectedLength)
			{
				throw new InvalidOperationException($"Response too short: {data.Length} bytes, expected {expectedLength} based on length field");
			}

			byte[] body;
			if (header.BodyLength > 0)
			{
				body = new byte[header.BodyLength];
				Buffer.BlockCopy(data, 6, body, 0, header.BodyLength);
			}
			else
			{
				// An empty body is never null, so callers can read Data.Length without checking.
				body = Array.Empty<byte>();
			}

			return new WftnpResponse(header, body);
		}

		/// <summary>
		/// Parses a characteristic notification message.
		/// </summary>
		/// <param name="data">The raw byte array containing the notification.</param>
		/// <returns>A WftnpCharacteristicNotification object.</returns>
		public static WftnpCharacteristicNotification? ParseCharacteristicNotification(byte[]? data)
		{
			if (data == null)
				return null;

			// A notification shorter than one UUID returns null instead of throwing, unlike the
			// read-response parser.
			if (data.Length < 16) // UUID is 16 bytes
				return null;

			var uuid = ConvertUuidEndianToGuid(data.Take(16).ToArray());
			// Everything after the 16-byte UUID is the payload, and it may be empty.
			var remainingData = data.Skip(16).ToArray();

			return new WftnpCharacteristicNotification(uuid, remainingData);
		}

		/// <summary>
		/// Parses a list of service GUIDs from a byte array.
		/// </summary>
		/// <param name="data">The raw byte array containing the service GUIDs.</param>
		/// <returns>A list of service GUIDs.</returns>
		public static List<Guid> ParseServicesGuidList(byte[]? data)
		{
			var index = 0;
			var result = new List<Guid>();

			if (data == null || data.Length < 16)
				return result;

			// Each entry is 16 bytes. A trailing partial entry is dropped, so 40 bytes yield two
			// GUIDs.
			while (index + 16 <= data.Length)
			{
				var guidBytes = data.Skip(index).Take(16).ToArray();
				index += 16;
				var guid = ConvertUuidEndianToGuid(guidBytes);
				result.Add(guid);
			}

			return result;
		}

		/// <summary>
		/// Parses a characteristic list from a byte array.
		/// </summary>
		/// <param name="data">The raw byte array containing the characteristic list.</param>
		/// <returns>A ServiceCharacteristicsResponse object.</returns>
		public static ServiceCharacteristicsResponse ParseCharacteristicsGuidList(byte[] data)
		{
			var index = 0;
			var result = new List<CharacteristicInfo>();

			// The first 16 bytes are the service UUID, and each characteristic after it takes 17
			// bytes: a 16-byte UUID plus one property byte.
			if (data == null || data.Length < 16)
				throw new ArgumentException("Data is too short", nameof(data));

			var serviceId = ConvertUuidEndianToGuid(data.Take(16).ToArray());
			index += 16;

			// A partial trailing record shorter than 17 bytes is ignored, so 16 + 17 * 2 + 5 bytes
			// yield two characteristics.
			while (index + 17 <= data.Length)
			{
				var guidBytes = data.Skip(index).Take(16).ToArray();
				var typeByte = data.Skip(index + 16).Take(1).ToArray()[0];
				var type = ConvertByteToCharacteristicType(typeByte);
				index += 17;

				var guid = ConvertUuidEndianToGuid(guidBytes);
				result.Add(new CharacteristicInfo(guid, type));
			}

			return new ServiceCharacteristicsResponse(serviceId, result.ToArray());
		}

		/// <summary>
		/// Reads a 16-byte characteristic UUID followed by the value bytes, which may be empty.
		/// Throws on null or short input.
		/// </summary>
		public static WftnpReadCharacteristicResponse ParseReadCharacteristicResponse(byte[] data)
		{
			if (data == null)
				throw new ArgumentNullException(nameof(data));

			if (data.Length < 16)
				throw new ArgumentException("Data is too short", nameof(data));

			var characteristicId = ConvertUuidEndianToGuid(data.Take(16).ToArray());
			var theRest = data.Length > 16 ? data.Skip(16).ToArray() : Array.Empty<byte>();

			return new WftnpReadCharacteristicResponse(characteristicId, theRest);
		}

		/// <summary>
		/// Converts a byte to a CharacteristicType.
		/// flag 1 = read
		/// flag 2 = write
		/// flag 4 = notify
		/// </summary>
		public static CharacteristicType ConvertByteToCharacteristicType(byte value)
		{
			// Bits 3 to 7 are ignored. Example: 0x05 gives Read | Notify.
			var result = CharacteristicType.None;

			if ((value & (1<<0)) != 0)
				result |= CharacteristicType.Read;

			if ((value & (1<<1)) != 0)
				result |= CharacteristicType.Write;

			if ((value & (1<<2)) != 0)
				result |= CharacteristicType.Notify;

			return result;
		}

		/// <summary>
		/// Converts a 16-byte array to a GUID, handling the endianness difference as specified in the WFTNP documentation.
		/// </summary>
		/// <param name="uuid">The 16-byte array to convert.</param>
		/// <returns>A Guid representation of the input.</returns>
		public static Guid ConvertUuidEndianToGuid(byte[] uuid)
		{
			// BLE is big-endian, .NET is little-endian
			// So we need to flip the first bytes that are normally the first bytes we read as single number
			if(uuid == null)
				throw new ArgumentNullException(nameof(uuid));
			
			if (uuid.Length != 16)
				throw new ArgumentException($"UUID must be exactly 16 bytes, got {uuid.Length}", nameof(uuid));

			// Guid stores its first three fields little-endian, so those groups (4, 2 and 2 bytes)
			// are reversed. The last 8 bytes keep their wire order.
			var guidBytes = new byte[16];

			guidBytes[0] = uuid[3];
			guidBytes[1] = uuid[2];
			guidBytes[2] = uuid[1];
			guidBytes[3] = uuid[0];

			guidBytes[4] = uuid[5];
			guidBytes[5] = uuid[4];

			guidBytes[6] = uuid[7];
			guidBytes[7] = uuid[6];

			Buffer.BlockCopy(uuid, 8, guidBytes, 8, 8);

			return new Guid(guidBytes);
		}

		/// <summary>
		/// Converts a GUID to a 16-byte array, handling the endianness difference as specified in the WFTNP documentation.
		/// </summary>
		/// <param name="guid">The GUID to convert.</param>
		/// <returns>A 16-byte array representation of the input.</returns>
		public static byte[] ConvertGuidToUuid(Guid guid)
		{
			// BLE is big-endian, .NET is little-endian
			// So we need to flip the first bytes that are normally the first bytes we read as single number
			var guidBytes = guid.ToByteArray();
			// This is the exact inverse of ConvertUuidEndianToGuid, so a round trip returns the
			// same bytes.
			var uuid = new byte[16];
			uuid[0] = guidBytes[3];
			uuid[1] = guidBytes[2];
			uuid[2] = guidBytes[1];
			uuid[3] = guidBytes[0];

			uuid[4] = guidBytes[5];
			uuid[5] = guidBytes[4];

			uuid[6] = guidBytes[7];
			uuid[7] = guidBytes[6];

			Buffer.BlockCopy(guidBytes, 8, uuid, 8, 8);

			return uuid;
		}

		/// <summary>
		/// Creates a raw message as specified by WFTNP.
		/// </summary>
		/// <param name="identifier">The message type identifier.</param>
		/// <param name="body">The message body.</param>
		/// <param name="messageId">The message ID.</param>
		/// <returns>The complete message as a byte array.</returns>
		public static byte[] CreateRequestMessage(
			WftnpMessageTypes identifier,
			byte[] body,
			byte messageId)
		{
			if (body == null)
				throw new ArgumentNullException(nameof(body));
			
			// The whole message, header included, is limited to 4096 bytes, so the body can be at
			// most 4090 bytes.
			if (body.Length + 6 > 4096)
				throw new ArgumentOutOfRangeException(nameof(body), $"Body length {body.Length} exceeds maximum allowed size {4096}");
			
			var result = new byte[6 + body.Length];
			result[0] = 0x01; // Version
			result[1] = (byte)identifier;
			result[2] = messageId;
			result[3] = 0x00; // Response code, always 0 for requests

			// The body length is written big-endian by swapping the little-endian bytes from
			// BitConverter. Example: 300 (0x012C) is written as 0x01 0x2C.
			var length = BitConverter.GetBytes((ushort)body.Length);
			// flip
			result[4] = length[1];
			result[5] = length[0];

			if (body.Length > 0)
			{
				Buffer.BlockCopy(body, 0, result, 6, body.Length);
			}

			return result;
		}

		/// <summary>
		/// May return one of the inputs itself, not a copy, when the other input is empty or null.
		/// </summary>
		public static byte[] ConcatArrays(byte[] a, byte[] b)
		{
			if (a == null || a.Length == 0)
				return b ?? Array.Empty<byte>();
			
			if (b == null || b.Length == 0)
				return a;

			var result = new byte[a.Length + b.Length];
			Buffer.BlockCopy(a, 0, result, 0, a.Length);
			Buffer.BlockCopy(b, 0, result, a.Length, b.Length);

			return result;
		}

		public static void CheckResponse(WftnpResponse response)
		{
			if (response.Header.ResponseCode != WftnpMessageResponseCode.Success)
				throw new WftnpResponseException(response.Header.ResponseCode, response.Header.Identifier, response.Header.Id,
					$"Request {response.Header.Identifier} with id {response.Header.Id} failed with response code {response.Header.ResponseCode}");
		}
		
		/// <summary>
		/// An echo succeeds when the code is Success or UnknownProtocolVersion. Any other code is
		/// rejected here.
		/// </summary>
		public static void CheckEchoResponse(WftnpResponse response)
		{
			// accept UnknownProtocolVersion response code, as this is what some devices return for successful echo
			if (response.Header.ResponseCode != WftnpMessageResponseCode.Success &&
			    response.Header.ResponseCode != WftnpMessageResponseCode.UnknownProtocolVersion)
				throw new WftnpResponseException(response.Header.ResponseCode, response.Header.Identifier, response.Header.Id,
					$"Request {response.Header.Identifier} with id {response.Header.Id} failed with echo response code {response.Header.ResponseCode}");
		}
		
		/// <summary>
		/// Parses 16-bit (4-character hex string) advertised services from string, separated commas to GUIDs.
		/// </summary>
		/// <param name="servicesStr">service string (16-bit, separated by comma)</param>
		/// <returns>GUIDs list of parsed services</returns>
		public static Guid[] ParseAdvServicesGuidList(string servicesStr)
		{
			var result = new List<Guid>();

			if (string.IsNullOrEmpty(servicesStr))
			{
				return result.ToArray();
			}

			// Empty entries, such as those from ",," or a trailing comma, are skipped below.
			var services = servicesStr.Split(',', StringSplitOptions.None);

			foreach (var item in services)
			{
				if (string.IsNullOrEmpty(item))
				{
					continue;
				}
				
				// try parse as 16bit format numbers
				if (item.Length == 6 && 
				    Guid.TryParse($"0000{item.Replace("0x", "").Trim()}-0000-1000-8000-00805f9b34fb", out var guid))
				{
					result.Add(guid);
					continue;
				}

				// if not in 16 format, try parse as 128 bit format
				if (Guid.TryParse(item, out guid))
				{
					result.Add(guid);
				}
			}

			return result.ToArray();
		}
	}
}
