/*
 * Builds Wattbike command packets. CreateStream writes two header bytes into every packet: a
 * running serial byte and the model's device-info byte. The command byte and any payload follow.
 * The serial counter is static and shared by all packet kinds, so each packet built advances it,
 * and Reset returns it to zero.
 */
using Sydenor.Backend.Utils.IO;

namespace Sydenor.Backend.Device.Ble.Wattbike
{
    public static class WattbikeFactory
    {
        private const int WriteCharacteristicExpectedPacketLength = 20;

        private static byte packetSerialNumber;

        public static byte[] InitPacket(WattbikeModel wattbikeModel)
        {
            using (var writer = CreateStream(wattbikeModel))
            {
                writer.Write((byte)WattbikeCommand.SetGlobalMessage);
                writer.Write((byte)WattbikeGlobalMessage.GlobalMessage);
                writer.Write((byte)WattbikeLocalMessage.GlobalMessageAuto);
                return writer.GetBytes();
            }
        }

        public static byte[] SetSystemWeightPacket(WattbikeModel wattbikeModel, SystemWeightParams p)
        {
            using (var writer = CreateStream(wattbikeModel))
            {
                writer.Write((byte)WattbikeCommand.SimulationParameters);
                writer.Write(p.ByteData);
                return writer.GetBytes();
            }
        }

        public static byte[] GetCurrentGearPacket(WattbikeModel wattbikeModel)
        {
            using (var writer = CreateStream(wattbikeModel))
            {
                writer.Write((byte)WattbikeCommand.GetCurrentGear);
                return writer.GetBytes();
            }
        }

        public static void Reset()
        {
            packetSerialNumber = 0;
        }

        private static MemoryStreamWriter CreateStream(WattbikeModel wattbikeModel)
        {
            // The writer starts from a 20-byte buffer, the packet length the write characteristic
            // expects.
            var writer = new MemoryStreamWriter(new byte[WriteCharacteristicExpectedPacketLength]);
            // The current serial is written before the increment, so the first packet after Reset
            // carries 0 and the next carries 1.
            writer.Write(packetSerialNumber);
            writer.Write(WattbikeUtils.GetDeviceInfoByteForModel(wattbikeModel));
            packetSerialNumber++;
            return writer;
        }
    }
}
