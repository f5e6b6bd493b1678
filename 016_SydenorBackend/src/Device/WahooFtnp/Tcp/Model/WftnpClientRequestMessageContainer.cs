/*
 * A reusable holder for one pending request. Init fills in the id, payload and token, and Clear
 * resets them to zero, null and CancellationToken.None, so a single instance can serve request
 * after request.
 */
using System.Threading;

namespace Sydenor.Backend.Device.WahooFtnp.Tcp.Model
{
	public class WftnpClientRequestMessageContainer
	{
		public CancellationToken CancellationToken { get; private set; }
		public byte[] RequestData { get; private set; }
		public byte MessageId { get; private set; }
		public void Clear()
		{
			CancellationToken = CancellationToken.None;
			RequestData = null;
			MessageId = 0;
		}

		public void Init(byte messageId, byte[] requestData, CancellationToken cancellationToken)
		{
			MessageId = messageId;
			CancellationToken = cancellationToken;
			RequestData = requestData;
		}
	}
}
