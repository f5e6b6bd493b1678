/*
 * Handler type of ChannelResponseEvent: the radio, the channel and its response.
 */
namespace Sydenor.Backend.Device.Ant.HwInterface
{
    public delegate void ChannelResponseCallback(IAntHwInterface sender, AntChannelId channelId, AntResponse response);
}
