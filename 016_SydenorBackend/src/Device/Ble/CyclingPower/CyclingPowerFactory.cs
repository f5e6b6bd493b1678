/*
 * Builds outgoing control point packets. A crank length request is the bare opcode byte; a set
 * request is the SetCrankLength opcode followed by the parameter's ByteData.
 */
using Sydenor.Backend.Utils.IO;

namespace Sydenor.Backend.Device.Ble.CyclingPower
{
	public static class CyclingPowerFactory
	{
		public static byte[] RequestCrankLengthPacket()
		{
			var writer = new MemoryStreamWriter(1);
			writer.Write((byte)ControlPointOpCodes.RequestCrankLength);
			return writer.GetBytes();
		}

		public static byte[] SetCrankLengthPacket(CrankLengthParams parameters)
		{
			var writer = new MemoryStreamWriter(3);
			writer.Write((byte)ControlPointOpCodes.SetCrankLength);
			writer.Write(parameters.ByteData);
			return writer.GetBytes();
		}
	}
}
