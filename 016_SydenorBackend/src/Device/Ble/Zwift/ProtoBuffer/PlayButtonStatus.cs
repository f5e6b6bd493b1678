/*
 * Two-state play button value mapped to the protobuf names ON and OFF.
 */
using Google.Protobuf.Reflection;

namespace Sydenor.Backend.Device.Ble.Zwift.ProtoBuffer
{
    public enum PlayButtonStatus
    {
        [OriginalName("ON")] On,
        [OriginalName("OFF")] Off
    }
}
