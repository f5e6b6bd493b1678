// The ANT+ stick stand-in's own (no library's API): a power meter (ANT+ bicycle power). It broadcasts the
// standard power-only page (0x10: event count, cadence, accumulated and instant power) with the rider's
// power and cadence from the file; a manual zero calibration request (page 0x01, 0xAA) gets a successful
// calibration response (0xAC) with an offset of 0 and auto zero not supported.
namespace ANT_Managed_Library
{
    internal sealed class AntPowerMeter : AntSensor
    {
        private const byte BikePower = 0x0B;
        private const byte Calibration = 0x01;
        private const byte ManualZero = 0xAA;

        private readonly int watts;
        private readonly byte cadence;
        private byte events;
        private ushort accumulatedPower;

        public AntPowerMeter(DevicesFile.AntSensorEntry entry) : base(entry, BikePower, 5)
        {
            watts = (int)System.Math.Min(65535, System.Math.Round(entry.Power));
            cadence = ToByte(entry.Cadence);
        }

        protected override void Advance(double seconds)
        {
        }

        protected override byte[] DataPage(int message)
        {
            byte[] common = CommonPage(message);
            if (common != null)
                return common;
            events++;
            accumulatedPower += (ushort)watts;
            // No pedal power balance (0xFF).
            return new byte[] { 0x10, events, 0xFF, cadence, Low(accumulatedPower), High(accumulatedPower), Low(watts), High(watts) };
        }

        protected override byte[] Page(byte number) =>
            number == Calibration ? new byte[] { Calibration, 0xAC, 0xFF, 0xFF, 0xFF, 0xFF, 0, 0 } : base.Page(number);

        protected override void Control(byte[] page)
        {
            if (page[0] == Calibration && page[1] == ManualZero)
                Answer(Calibration);
        }
    }
}
