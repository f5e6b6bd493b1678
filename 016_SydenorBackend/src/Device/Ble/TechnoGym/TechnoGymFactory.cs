/*
 * Builds TechnoGym write packets. Each packet starts with its own fixed 16-bit value, followed by
 * the parameter object's ByteData.
 */
using Sydenor.Backend.Device.Commands;

namespace Sydenor.Backend.Device.Ble.TechnoGym
{
    public static class TechnoGymFactory
    {
        public static byte[] SetPowerPacket(PowerParams p)
        {
            var serializer = new Utils.IO.MemoryStreamWriter();
            serializer.Write((ushort)256);
            serializer.Write(p.ByteData);
            
            return serializer.GetBytes();
        }
        
        public static byte[] SetSlopePacket(SimModeParams p)
        {
            var serializer = new Utils.IO.MemoryStreamWriter();
            serializer.Write((ushort)489); 
            serializer.Write(p.ByteData);
            
            return serializer.GetBytes();
        }
    }
}
