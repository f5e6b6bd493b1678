/*
 * A parsed response: the header fields plus the body bytes.
 */
namespace Sydenor.Backend.Device.WahooFtnp.Tcp.Model
{
	public class WftnpResponse
	{
		public WftnpResponse(WftnpResponseHeader header, byte[] data)
		{
			Header = header;
			Data = data;
		}

		public WftnpResponseHeader Header { get; }
		public byte[] Data { get; }
	}
}
