// The ANT+ stick stand-in's own (no library's API): a combined speed and cadence sensor (ANT+ bike speed
// and cadence). Its crank turns at the file's cadence and its wheel (2.096 m round, the app's default) at
// the file's speed (km/h); its one page holds the time (1/1024 s) and the count of the last crank event,
// then of the last wheel event.
namespace ANT_Managed_Library
{
    internal sealed class AntSpeedCadenceSensor : AntSensor
    {
        private const byte SpeedAndCadence = 0x79;
        private const double WheelCircumference = 2.096;

        private readonly double crankRate;
        private readonly double wheelRate;
        private double time;
        private double crankRevolutions;
        private double lastCrankEvent;
        private double wheelRevolutions;
        private double lastWheelEvent;

        public AntSpeedCadenceSensor(DevicesFile.AntSensorEntry entry) : base(entry, SpeedAndCadence, 1)
        {
            crankRate = entry.Cadence / 60;
            wheelRate = entry.Speed / 3.6 / WheelCircumference;
        }

        protected override void Advance(double seconds)
        {
            time += seconds;
            Count(ref crankRevolutions, ref lastCrankEvent, time, crankRate, seconds);
            Count(ref wheelRevolutions, ref lastWheelEvent, time, wheelRate, seconds);
        }

        protected override byte[] DataPage(int message)
        {
            ushort crankTime = EventTime(lastCrankEvent), wheelTime = EventTime(lastWheelEvent);
            ushort cranks = (ushort)(long)crankRevolutions, wheels = (ushort)(long)wheelRevolutions;
            return new byte[] { Low(crankTime), High(crankTime), Low(cranks), High(cranks), Low(wheelTime), High(wheelTime), Low(wheels), High(wheels) };
        }

        // The legacy profile has no other pages.
        protected override byte[] Page(byte number) => null;
    }
}
