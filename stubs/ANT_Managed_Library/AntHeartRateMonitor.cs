// The ANT+ stick stand-in's own (no library's API): a heart-rate strap (ANT+ heart rate monitor). It beats
// at the file's heart rate and broadcasts the previous heart beat page (4: the previous and the last beat
// time, beat count, heart rate), with the manufacturer (2) and product (3) pages in the background; the
// page toggle bit flips every four messages.
namespace ANT_Managed_Library
{
    internal sealed class AntHeartRateMonitor : AntSensor
    {
        private const byte HeartRate = 0x78;

        private readonly double beatsPerMinute;
        private double time;
        private double beats;
        private double lastBeat;
        private int message;

        public AntHeartRateMonitor(DevicesFile.AntSensorEntry entry) : base(entry, HeartRate, 1)
        {
            beatsPerMinute = entry.HeartRate;
        }

        protected override void Advance(double seconds)
        {
            time += seconds;
            Count(ref beats, ref lastBeat, time, beatsPerMinute / 60, seconds);
        }

        protected override byte[] DataPage(int message)
        {
            this.message = message;
            switch (message % 65)
            {
                case 63: return Page(2);
                case 64: return Page(3);
                default: return Page(4);
            }
        }

        // Bytes 4 to 7 of every page: the last beat time, the beat count and the heart rate.
        protected override byte[] Page(byte number)
        {
            byte toggle = (byte)(message / 4 % 2 == 0 ? 0 : 0x80);
            ushort last = EventTime(lastBeat);
            ushort previous = EventTime(lastBeat - 60 / System.Math.Max(beatsPerMinute, 1));
            switch (number)
            {
                // Manufacturer id and the upper 16 bits of the serial number (none).
                case 2:
                    return Beat(number | toggle, Low(Entry.Manufacturer), 0, 0, last);
                // Hardware and software version 1, model number.
                case 3:
                    return Beat(number | toggle, 1, 1, Low(Entry.Model), last);
                case 4:
                    return Beat(number | toggle, 0xFF, Low(previous), High(previous), last);
                default:
                    return null;
            }
        }

        private byte[] Beat(int page, byte first, byte second, byte third, ushort last) =>
            new byte[] { (byte)page, first, second, third, Low(last), High(last), (byte)(long)beats, ToByte(beatsPerMinute) };
    }
}
