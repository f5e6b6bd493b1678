/*
 * Holds a cumulative wheel revolution count (32-bit) and the time of the last event (16-bit).
 * Subtracting two samples wraps each field at its own width.
 */
using System;

namespace Sydenor.Backend.Device.Ble.Characteristic
{
    public struct WheelRevolution
    {
        public const uint MaxCount = uint.MaxValue;
        public const ushort MaxTime = 65535;

        public uint Count;
        public ushort Time;

        /// <summary>
        /// The count uses uint arithmetic, which wraps in the default unchecked context. The time
        /// is cast back to ushort so that rollover gives a small positive difference.
        /// </summary>
        public static WheelRevolution operator -(WheelRevolution obj1, WheelRevolution obj2)
        {
            return new WheelRevolution
            {
                Count = obj1.Count - obj2.Count,
                Time = (ushort) (obj1.Time - obj2.Time)
            };
        }

        /// <summary>
        /// Returns NaN when a sample is missing or nothing changed, and computes only when the time
        /// moved. A count change at an unchanged time throws ArgumentException, which the caller
        /// catches.
        /// </summary>
        public static double ComputeValue(WheelRevolution? lastValue, WheelRevolution? newValue,
            Func<WheelRevolution, WheelRevolution, double> validValueComputation)
        {
            if (!newValue.HasValue || !lastValue.HasValue)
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

            throw new ArgumentException("WheelRevolution Count changed but Time remain same -> strange behaviour");
        }

        public override string ToString() => $"Time: {Time}, Count: {Count}";
    }
}
