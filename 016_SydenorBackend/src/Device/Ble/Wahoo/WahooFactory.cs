/*
 * Builds control point packets. Each packet is one fixed opcode byte followed by the serialized
 * bytes of the given parameter object. WahooService uses these to write power, simulation settings
 * or slope.
 */
using Sydenor.Backend.Utils.IO;
using PeldaRia.Maths;

namespace Sydenor.Backend.Device.Ble.Wahoo
{
    public static class WahooFactory
    {
        #region Supported operation codes

        public static byte[] SetPowerPacket(PowerParams p)
        {
            // A new writer per call keeps each packet separate from the others.
            var writer = new MemoryStreamWriter();

            writer.Write((byte) 0x42);
            writer.Write(p.ByteData);

            return writer.GetBytes();
        }


        public static byte[] SetSimPacket(SimSettingParams p)
        {
            var writer = new MemoryStreamWriter();

            writer.Write((byte) 0x43);
            writer.Write(p.ByteData);

            return writer.GetBytes();
        }


        public static byte[] SetSlopePacket(SlopeParams p)
        {
            var writer = new MemoryStreamWriter();

            writer.Write((byte) 0x46);
            writer.Write(p.ByteData);

            return writer.GetBytes();
        }

        #endregion
    }
}
