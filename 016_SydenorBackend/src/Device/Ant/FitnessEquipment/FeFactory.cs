/*
 * Builds outgoing control packets. Each method writes the control page number as the first byte of
 * a fresh 8-byte buffer, followed by the parameter object's ByteData. For basic resistance, the
 * 7-byte payload fills the rest of the buffer exactly: 1 + 7 = 8.
 */
using Sydenor.Backend.Utils.IO;

namespace Sydenor.Backend.Device.Ant.FitnessEquipment
{
	public static class FeFactory
	{
		public static byte[] SetBasicResistancePacket(BasicResistanceParams p)
		{
			using MemoryStreamWriter memoryStreamWriter = new(new byte[8]);
			memoryStreamWriter.Write((byte)FePage.BasicResistanceControlPage0X30);
			memoryStreamWriter.Write(p.ByteData);
			return memoryStreamWriter.GetBytes();
		}

		public static byte[] SetPowerPacket(PowerParams p)
		{
			using MemoryStreamWriter memoryStreamWriter = new(new byte[8]);
			memoryStreamWriter.Write((byte)FePage.TargetPowerControlPage0X31);
			memoryStreamWriter.Write(p.ByteData);
			return memoryStreamWriter.GetBytes();
		}

		public static byte[] SetUserConfigurationPacket(UserConfigurationParams p)
		{
			using MemoryStreamWriter memoryStreamWriter = new(new byte[8]);
			memoryStreamWriter.Write((byte)FePage.FeUserConfiguration0X37);
			memoryStreamWriter.Write(p.ByteData);
			return memoryStreamWriter.GetBytes();
		}

		public static byte[] SetWindPacket(WindParams p)
		{
			using MemoryStreamWriter memoryStreamWriter = new(new byte[8]);
			memoryStreamWriter.Write((byte)FePage.WindResistanceControlPage0X32);
			memoryStreamWriter.Write(p.ByteData);
			return memoryStreamWriter.GetBytes();
		}

		/// <summary>
		/// The slope packet is sent on the track-resistance page.
		/// </summary>
		public static byte[] SetSlopePacket(TrackParams p)
		{
			using MemoryStreamWriter memoryStreamWriter = new(new byte[8]);
			memoryStreamWriter.Write((byte)FePage.TrackResistanceControlPage0X33);
			memoryStreamWriter.Write(p.ByteData);
			return memoryStreamWriter.GetBytes();
		}
	}
}
