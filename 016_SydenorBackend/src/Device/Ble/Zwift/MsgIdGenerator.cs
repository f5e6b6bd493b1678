/*
 * Issues byte message ids 1 through 255 in turn, skipping 0 when the counter wraps.
 */
namespace Sydenor.Backend.Device.Ble.Zwift
{
	internal sealed class MsgIdGenerator : IMsgIdGenerator
	{
		private byte lastMsgId = 0;
		public byte Next()
		{
			lastMsgId++;
			if (lastMsgId == 0)
			{
				lastMsgId++;
			}
			return lastMsgId;
		}
	}
}
