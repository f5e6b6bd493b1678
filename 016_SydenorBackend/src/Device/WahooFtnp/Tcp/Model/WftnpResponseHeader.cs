/*
 * Decoded header fields of a response; every property is settable so a parser can fill them in.
 */
namespace Sydenor.Backend.Device.WahooFtnp.Tcp.Model
{
	public class WftnpResponseHeader
	{
		public byte Id { get; set; }
		public ushort BodyLength { get; set; }
		public WftnpMessageTypes Identifier { get; set; }
		public WftnpMessageResponseCode ResponseCode { get; set; }
		public byte Version { get; set; }
	}
}
