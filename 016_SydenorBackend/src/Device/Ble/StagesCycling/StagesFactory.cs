/*
 * Builds the Stages set-weight packet: the weight operation code byte, the set operation type
 * byte, then the encoded bytes of the given SystemWeightParams.
 */
namespace Sydenor.Backend.Device.Ble.StagesCycling {
    using Utils.IO;

    public static class StagesFactory {
        public static byte[] SetSystemWeightPacket(SystemWeightParams p) {
            MemoryStreamWriter packet = new MemoryStreamWriter();
            packet.Write((byte)OperationCode.GetSetWeight);
            packet.Write((byte)OperationType.SetWeight);
            packet.Write(p.ByteData);
            return packet.GetBytes();
        }
    }
}
