/*
 * Signature of the callback StartScan takes, given the radio and a channel's info.
 */
using Sydenor.Backend.Device.Ant.Scan;

namespace Sydenor.Backend.Device.Ant.HwInterface
{
    public delegate void ChannelDiscoveredCallback(IAntHwInterface source, AntChannelInfo info);
}
