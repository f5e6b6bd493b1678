/*
 * Builds control point write packets by putting a one-byte op code before the serialised bytes of
 * a params object.
 */
using Sydenor.Backend.Utils.IO;

namespace Sydenor.Backend.Device.Ble.Ftms
{
    public static class FtmsFactory
    {
        public static byte[] SetPowerPacket(PowerParams p)
        {
            MemoryStreamWriter writer = new MemoryStreamWriter();
            writer.Write((byte)0x05); // add op code
            // ByteData supplies the already encoded parameters, so the packet is always one byte
            // longer than they are.
            writer.Write(p.ByteData);
            return writer.GetBytes();
        }
        
        public static byte[] SetSlopePacket(SlopeParams p)
        {
            MemoryStreamWriter writer = new MemoryStreamWriter();
            writer.Write((byte)0x11); // add op code
            writer.Write(p.ByteData);
            return writer.GetBytes();
        }
    }
}
