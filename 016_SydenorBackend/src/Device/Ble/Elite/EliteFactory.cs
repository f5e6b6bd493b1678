namespace Sydenor.Backend.Device.Ble.Elite
{
    /// <summary>
    /// Packets for the Elite trainer: the resistance ones (to the brake characteristic) start with
    /// a mode byte, 0x01 power and 0x02 simulation; the system weight packet is the weights alone.
    /// </summary>
    public static class EliteFactory
    {
        private const byte PowerMode = 0x01;
        private const byte SimulationMode = 0x02;

        public static byte[] SetPowerPacket(PowerParams p)
        {
            var writer = new Utils.IO.MemoryStreamWriter();
            writer.Write(PowerMode);
            writer.Write(p.ByteData);
            return writer.GetBytes();
        }

        public static byte[] SetSimPacket(SimModeParams p)
        {
            var writer = new Utils.IO.MemoryStreamWriter();
            writer.Write(SimulationMode);
            writer.Write(p.ByteData);
            return writer.GetBytes();
        }

        public static byte[] SetSystemWeightPacket(SystemWeightParams p)
        {
            return p.ByteData;
        }
    }
}
