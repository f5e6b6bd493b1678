/*
 * Computes cadence and power from pairs of crank torque frequency samples. It holds the previous
 * sample, a run length of repeated samples, and an Offset that callers may set. Process returns
 * true when Cadence and Power were updated.
 */
namespace Sydenor.Backend.Device.Ant.Common
{
    public class CrankTorqueFrequencyComputation
    {
        private const double SlopeResolution = 0.1;       // 0.1 Nm/Hz
        private const double TimeStampResolution = 1.0 / 2000.0; // 0.0005 s
        private const double PiDiv30 = 0.10471975511965977;  // 2 * pi / 60 [rad/s/rpm]
        private const uint DefaultOffsetValue = 0U;

        private CrankTorqueFrequency lastCtf;
        /// <summary>
        /// Counts consecutive samples whose event count did not move. It is cleared on any movement
        /// and after it forces zero output.
        /// </summary>
        private byte noUpdateCount;

        public double? Cadence { get; private set; }

        public double? Power { get; private set; }

        // page 79
        public uint? Offset { get; set; }

        public bool Process(CrankTorqueFrequency ctf)
        {
            if (lastCtf == null)
            {
                lastCtf = ctf;
                return false;
            }

            if (lastCtf.UpdateEventCount == ctf.UpdateEventCount)
            {
                noUpdateCount++;
                if (noUpdateCount >= 12) // 12 samples = 3s
                {
                    Cadence = 0;
                    Power = 0;
                    noUpdateCount = 0;
                    return true;
                }
                return false;
            }
            noUpdateCount = 0;

            var updateEventCount = (byte)(ctf.UpdateEventCount - lastCtf.UpdateEventCount);

            // The time stamp wraps at 65400, not 65536. Example: 65000 then 400 gives (65400 + 400
            // − 65000) % 65400 = 800 ticks, which is 0.4 s.
            var time = ((65400 + ctf.RawTimeStamp - lastCtf.RawTimeStamp) % 65400) * TimeStampResolution; // s
            Cadence = 60 * updateEventCount / time; // rpm

            var torqueTicks = (ushort)(ctf.TorqueTicks - lastCtf.TorqueTicks); // N
            var offset = Offset ?? DefaultOffsetValue;
            // Torque is the tick rate minus Offset (0 while unset), divided by the slope in Nm/Hz.
            // Power multiplies it by the cadence turned into rad/s.
            var torque = ((torqueTicks / time) - offset) / (ctf.Slope * SlopeResolution); // Nm

            Power = Cadence.HasValue ? torque * Cadence.Value * PiDiv30 : (double?)null; // W

            lastCtf = ctf;
            return true;
        }
    }
}
