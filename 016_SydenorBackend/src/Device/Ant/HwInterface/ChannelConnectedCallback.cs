/*
 * Callback taking the interface and the id of a connected channel.
 */
namespace Sydenor.Backend.Device.Ant.HwInterface
{
    public delegate void ChannelConnectedCallback(IAntHwInterface source, AntChannelId channelId);
}
