/*
 * Builds raw write payloads for trainer commands. The power and slope packets share a 16-bit
 * prefix and differ only in a one-byte selector (0x01 or 0x02) placed before the parameters' own
 * bytes. The weight packet is a single selector byte followed by its parameters.
 */
using Sydenor.Backend.Utils.IO;

namespace Sydenor.Backend.Device.Ble.CycleOps
{
    public static class CycleOpsFactory {
        public static byte[] SetPowerPacket(PowerParams p) {
            MemoryStreamWriter stream = new MemoryStreamWriter(new byte[10]);
            stream.Write((short)0x1000);
            stream.Write((byte)0x01);
            stream.Write(p.ByteData);
            return stream.GetBytes();
        }
        public static byte[] SetSlopePacket(SlopeParams p) {
            MemoryStreamWriter stream = new MemoryStreamWriter(new byte[10]);
            stream.Write((short)0x1000);
            stream.Write((byte)0x02);
            stream.Write(p.ByteData);
            return stream.GetBytes();
        }
        public static byte[] SetSystemWeightPacket(SystemWeightParams p) {
            MemoryStreamWriter stream = new MemoryStreamWriter();
            stream.Write((byte)0x01);
            stream.Write(p.ByteData);
            return stream.GetBytes();
        }
    }
}
