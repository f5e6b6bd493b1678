/*
 * Keeps the last two readings (count and raw time) of a wrapping sensor counter and derives counts
 * per second from them. AddNew shifts a reading in only when its raw time differs from the newest
 * stored one. Repeated times instead raise a counter that forces Value to zero after ten, so a
 * stalled sensor reads as stopped rather than holding its last rate.
 */
namespace Sydenor.Backend.Device.Ant.Common
{
    using System;

    public class Frequency
    {
        public readonly ulong CountOverflow;
        public readonly ulong TimeOverflow;
        /// <summary>
        /// Raw time ticks per second: a time in seconds is rawTime / TimeResolution.
        /// </summary>
        public readonly double TimeResolution;

        // used to ensure the speed goes to zero if no updates are received for 10 counts
        private int sameValuesCounter;

        public Revolution? Revolution1 { get; private set; }
        public Revolution? Revolution2 { get; private set; }

        public Frequency(ulong countOverflow, ulong timeOverflow, ulong timeResolution)
        {
            CountOverflow = countOverflow;
            TimeOverflow = timeOverflow;
            TimeResolution = timeResolution;
        }

        /// <summary>
        /// Computed from the stored pair on every read, not cached.
        /// </summary>
        public double Value => ComputeValue(Revolution1, Revolution2);

        /// <summary>
        /// Returns true when the reading was stored. The first reading is always accepted, the
        /// second only if its raw time differs from the first. After that, an accepted reading
        /// pushes Revolution2 into Revolution1.
        /// </summary>
        public bool AddNew(Revolution r)
        {
            if (Revolution1 == null)
            {
                Revolution1 = r;
                return true;
            }

            if (Revolution2 == null)
            {
                if (IsValidToAddNew(Revolution1.Value, r))
                {
                    Revolution2 = r;
                    return true;
                }
                return false;
            }

            if (IsValidToAddNew(Revolution2.Value, r))
            {
                Revolution1 = Revolution2;
                Revolution2 = r;

                // reset counter on change
                sameValuesCounter = 0;

                return true;
            }

            // Counted only once both slots are filled; a duplicate second reading leaves it
            // unchanged.
            sameValuesCounter++;

            return false;
        }

        private static bool IsValidToAddNew(Revolution oldRevolution, Revolution newRevolution)
        {
            return newRevolution.RawTime != oldRevolution.RawTime;
        }

        private double ComputeValue(Revolution? lastValue, Revolution? newValue)
        {
            // if there is no new event for 10 counts, due to loss of signal, set the speed to zero
            if (sameValuesCounter >= 10)
            {
                return 0.0;
            }

            if (newValue == null || lastValue == null)
            {
                // NaN means no rate yet, before two distinct readings exist.
                return double.NaN;
            }

            if (newValue.Value.RawTime != lastValue.Value.RawTime)
            {
                // Adding the overflow before subtracting handles wrap. Example: with CountOverflow
                // 65536, counts 65530 then 4 give (65536 + 4 − 65530) % 65536 = 10.
                var counts = (CountOverflow + newValue.Value.Count - lastValue.Value.Count) % CountOverflow; // counts
                var rawTime = (TimeOverflow + newValue.Value.RawTime - lastValue.Value.RawTime) % TimeOverflow;
                var time = rawTime / TimeResolution; // s
                return counts / time;
            }

            return double.NaN;
        }

        public override string ToString()
        {
            return $"CountOverflow: {CountOverflow}, TimeOverflow: {TimeOverflow}, " +
                $"TimeResolution: {TimeResolution}\n" +
                $"r1: {Revolution1}, r2: {Revolution2}";
        }
    }
}
