// The ANT+ stick stand-in's own (no library's API): a smart trainer (ANT+ fitness equipment, FE-C). It
// broadcasts the general FE data page (0x10: elapsed time, distance, speed) and the specific trainer page
// (0x19: event count, cadence, accumulated and instant power), two of each in turn, and answers the
// capabilities page (0x36: basic resistance, target power and simulation). Its power is the rider's
// (the file's) until a target power page (0x31) puts it in ERG, where it is the target; a track
// resistance page (0x33) or a wind page (0x32) puts it back in simulation. Its speed is the one at which
// the power holds the rider and bike (user configuration page 0x37) against the grade, the rolling
// resistance and the air: P = v (m g (Crr cos a + sin a) + Cw v^2). A calibration request (0x01) gets a
// calibration response: a zero offset of 0; a spin-down is reported not done, as there is no flywheel.
using System;

namespace ANT_Managed_Library
{
    internal sealed class AntTrainer : AntSensor
    {
        private const byte FitnessEquipment = 0x11;
        private const byte Calibration = 0x01;
        private const byte ZeroOffset = 0x40;
        private const double Gravity = 9.81;

        // Trainer type in the general page; state "in use" in the high nibble of byte 7.
        private const byte Trainer = 25;
        private const byte InUse = 3 << 4;

        private readonly double riderPower;
        private readonly double cadence;
        private double? targetPower;
        private double grade;
        private double rollingResistance = 0.004;
        private double windResistance = 0.51;
        private double userWeight = 75;
        private double bikeWeight = 10;
        private double power;
        private double speed;
        private double elapsed;
        private double distance;
        private byte events;
        private ushort accumulatedPower;
        private byte calibrationDone;

        public AntTrainer(DevicesFile.AntSensorEntry entry) : base(entry, FitnessEquipment, 5)
        {
            riderPower = entry.Power;
            cadence = entry.Cadence;
        }

        protected override void Advance(double seconds)
        {
            power = targetPower ?? riderPower;
            speed = Speed(power);
            elapsed += seconds;
            distance += speed * seconds;
        }

        protected override byte[] DataPage(int message)
        {
            byte[] common = CommonPage(message);
            if (common != null)
                return common;
            if (message % 4 < 2)
            {
                // Distance travelled is on (bit 2); speed in mm/s; no heart rate (0xFF).
                ushort millimetres = (ushort)Math.Min(65534, Math.Round(speed * 1000));
                return new byte[] { 0x10, Trainer, (byte)(long)(elapsed * 4), (byte)(long)distance, Low(millimetres), High(millimetres), 0xFF, InUse | 0x04 };
            }

            events++;
            int watts = (int)Math.Min(4094, Math.Round(power));
            accumulatedPower += (ushort)watts;
            return new byte[] { 0x19, events, ToByte(cadence), Low(accumulatedPower), High(accumulatedPower), Low(watts), (byte)((watts >> 8) & 0x0F), InUse };
        }

        protected override byte[] Page(byte number)
        {
            switch (number)
            {
                // No maximum resistance given (0xFFFF); basic resistance, target power and simulation.
                case 0x36:
                    return new byte[] { 0x36, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0x07 };
                // Temperature unknown; zero offset 0 when done; no spin-down time.
                case Calibration:
                    byte offset = (byte)(calibrationDone == 0 ? 0xFF : 0);
                    return new byte[] { Calibration, calibrationDone, 0xFF, 0xFF, offset, offset, 0xFF, 0xFF };
                default:
                    return base.Page(number);
            }
        }

        protected override void Control(byte[] page)
        {
            switch (page[0])
            {
                case Calibration:
                    calibrationDone = (byte)(page[1] & ZeroOffset);
                    Answer(Calibration);
                    break;
                // Target power in 0.25 W.
                case 0x31:
                    targetPower = (page[6] | page[7] << 8) * 0.25;
                    break;
                // Wind resistance coefficient in 0.01 kg/m.
                case 0x32:
                    targetPower = null;
                    if (page[5] != 0xFF)
                        windResistance = page[5] * 0.01;
                    break;
                // Grade in 0.01 % from -200 %, rolling resistance in 5e-5.
                case 0x33:
                    targetPower = null;
                    grade = (page[5] | page[6] << 8) * 0.01 - 200;
                    if (page[7] != 0xFF)
                        rollingResistance = page[7] * 5e-5;
                    break;
                // User weight in 0.01 kg; bike weight (12 bits over bytes 4 and 5) in 0.05 kg.
                case 0x37:
                    int user = page[1] | page[2] << 8;
                    int bike = page[5] << 4 | page[4] >> 4;
                    if (user != 0xFFFF)
                        userWeight = user * 0.01;
                    if (bike != 0xFFF)
                        bikeWeight = bike * 0.05;
                    break;
            }
        }

        // The speed (m/s) at which the power holds the resistance, found by halving the interval.
        private double Speed(double watts)
        {
            double angle = Math.Atan(grade / 100);
            double force = (userWeight + bikeWeight) * Gravity * (rollingResistance * Math.Cos(angle) + Math.Sin(angle));
            double low = 0, high = 40;
            for (int i = 0; i < 40; i++)
            {
                double v = (low + high) / 2;
                if (v * (force + windResistance * v * v) < watts)
                    low = v;
                else
                    high = v;
            }

            return low;
        }
    }
}
