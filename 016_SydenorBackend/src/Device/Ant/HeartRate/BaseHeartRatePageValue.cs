/*
 * Base for heart-rate pages. Every page carries the same trailer, so the constructor decodes beat
 * time, beat count and heart rate before the subclass reads its own bytes 1 to 3.
 */
using NLog;

using PeldaRia.Logging;
using PeldaRia.Utils;

using ILogger = NLog.ILogger;

namespace Sydenor.Backend.Device.Ant.HeartRate
{
	public abstract class BaseHeartRatePageValue : BasePageValue
	{
		private const byte InvalidHeartRate = 0;

		public HeartRatePage Page { get; }

		public bool PageChangeToggle { get; }

		public double LastBeat { get; }

		public byte BeatCount { get; }

		public byte? HeartRate { get; }

		public BaseHeartRatePageValue(byte[] data) : base(AntDeviceType.HeartRate, data)
		{
			var parsedByte0 = ParseByte0();
			Page = parsedByte0.pageType;
			PageChangeToggle = parsedByte0.pageChange;

			// Beat time is in units of 1/1024 s, so a raw 2048 gives 2.0.
			LastBeat = data.ToUInt16(4) / 1024.0;
			BeatCount = data[6];
			if (data[7] != InvalidHeartRate)
			{
				HeartRate = data[7];
			}
		}

		/// <summary>
		/// The top bit is the page-change toggle, so byte 0x84 gives page 0x04 and a toggle of
		/// true.
		/// </summary>
		public static HeartRatePage ParsePageType(byte b) => (HeartRatePage)(b & 0x7F);
		public static bool ParsePageChangeToggle(byte b) => (b & 0x80) > 0;

		public override Commands.CommandResponseCode ToDeviceCommandResponseCode() => Commands.CommandResponseCode.Success;

		protected void CheckPage(HeartRatePage page)
		{
			if (Page != page)
			{
				throw new System.ArgumentException($"Mismatching page reader used, page: {Page}, should be: {page}");
			}
		}

		private (HeartRatePage pageType, bool pageChange) ParseByte0()
		{
			return (ParsePageType(RawData[0]), ParsePageChangeToggle(RawData[0]));
		}
	}
}
