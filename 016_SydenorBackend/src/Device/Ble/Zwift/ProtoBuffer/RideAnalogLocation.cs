/*
 * Four analog directions, each mapped by OriginalName to its protobuf enum name.
 */
using Google.Protobuf.Reflection;

namespace Sydenor.Backend.Device.Ble.Zwift.ProtoBuffer
{
    public enum RideAnalogLocation
    {
        [OriginalName("LEFT")] Left,
        [OriginalName("RIGHT")] Right,
        [OriginalName("UP")] Up,
        [OriginalName("DOWN")] Down
    }
}
