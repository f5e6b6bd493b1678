/*
 * Holds a cumulative crank revolution count and the time of the last event as 16-bit values.
 * Subtracting two samples wraps around the 16-bit limit.
 */
using System;

namespace Sydenor.Backend.Device.Ble.Characteristic
{
    public struct CrankRevolution
    {
        public const ushort MaxCount = 65535;
        public const ushort MaxTime = 65535;

        public ushort Count;
        public ushort Time;

        /// <summary>
        /// The ushort casts make rollover work. For example, Time 10 minus Time 65530 gives 16, not
        /// a negative value.
        /// </summary>
        public static CrankRevolution operator -(CrankRevolution obj1, CrankRevolution obj2)
        {
            return new CrankRevolution
            {
                Count = (ushort) (obj1.Count - obj2.Count),
                Time = (ushort) (obj1.Time - obj2.Time)
            };
        }

        /// <summary>
        /// Returns NaN when either sample or the delegate is missing, and when neither time nor
        /// count changed. It computes only when the time moved. A count change at the same time is
        /// treated as bad data and throws.
        /// </summary>
        public static double ComputeValue(CrankRevolution? lastValue, CrankRevolution? newValue,
            Func<CrankRevolution, CrankRevolution, double> validValueComputation)
        {
            if (!newValue.HasValue || !lastValue.HasValue || validValueComputation == null)
            {
                return double.NaN;
            }

            if (newValue.Value.Time != lastValue.Value.Time)
            {
                return validValueComputation(lastValue.Value, newValue.Value);
            }

            if (newValue.Value.Count == lastValue.Value.Count)
            {
                return double.NaN;
            }

            throw new ArgumentException("CrankRevolution Count changed but Time remain same -> strange behaviour");
        }

        public override string ToString() => $"Time: {Time}, Count: {Count}";
    }
}
