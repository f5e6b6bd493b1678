/*
 * Thrown when a response reports an error code. Its response code, message type and id are
 * private, so outside code reaches them only through the message text.
 */
using System;

namespace Sydenor.Backend.Device.WahooFtnp.Tcp.Model
{
	public class WftnpResponseException : InvalidOperationException
	{
		private WftnpMessageResponseCode ResponseCode { get; }
		private WftnpMessageTypes MessageType { get; }
		private byte MessageId { get; }

		public WftnpResponseException(WftnpMessageResponseCode responseCode, WftnpMessageTypes messageType, byte messageId,
			string message) : base(message)
		{
			MessageId = messageId;
			MessageType = messageType;
			ResponseCode = responseCode;
		}
	}
}
