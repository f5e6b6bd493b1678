/*
 * Protobuf enum of trainer control modes. ModeUnknown at 0 is what an unset mode field decodes to.
 */
namespace Sydenor.Backend.Device.Ble.Zwift.Zp
{
    public enum TrainerMode
    {
        [global::Google.Protobuf.Reflection.OriginalName("MODE_UNKNOWN")] ModeUnknown = 0,
        [global::Google.Protobuf.Reflection.OriginalName("MODE_ERG")] ModeErg = 1,
        [global::Google.Protobuf.Reflection.OriginalName("MODE_RESISTANCE")] ModeResistance = 2,
        [global::Google.Protobuf.Reflection.OriginalName("MODE_SIM")] ModeSim = 3,
    }
}
