/*
 * Reduces a channel configuration to its user channel and channel id for log output, and null
 * gives null.
 */
using ANT_Managed_Library;

namespace Sydenor.Backend.Device.Ant.HwInterface.Extensions
{
	public static class AntExtensions
	{
		public static object ToLogObject(this ChannelConfiguration config) => config != null
			? new
			{
				config.UserChannel,
				config.ChannelId
			}
			: null;
	}
}
