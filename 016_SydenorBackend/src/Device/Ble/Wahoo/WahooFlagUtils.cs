/*
 * Bit helper that reports whether a byte's top bit (0x80) is set.
 */
namespace Sydenor.Backend.Device.Ble.Wahoo;

internal static class WahooFlagUtils
{
    public static bool IsBit7Set(byte value)
    {
        return (value & 0x80) != 0;
    }
}
