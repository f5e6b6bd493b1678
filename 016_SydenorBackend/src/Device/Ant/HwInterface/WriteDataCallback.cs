/*
 * Optional WriteData callback, given the radio, the channel and a success flag.
 */
namespace Sydenor.Backend.Device.Ant.HwInterface
{
    public delegate void WriteDataCallback(IAntHwInterface source, AntChannelId channelId, bool success);
}
