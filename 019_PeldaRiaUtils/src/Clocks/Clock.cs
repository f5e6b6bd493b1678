using System;

namespace PeldaRia.Utils.Clocks
{
    /// <summary>
    /// Static facade over a stopwatch-backed clock created once per app domain; readonly, so it
    /// cannot be swapped for MockClock here.
    /// </summary>
    public static class Clock
    {
        public static readonly IClock ClockInstance;
        
        static Clock()
        {
            ClockInstance = new ClockDefault();
        }
        
        // some extra methods that just make usability really easy etc
        public static TimeSpan Now => ClockInstance.Now;

        /// <summary>
        /// Gives elapsed time relative to the same clock's Now, so values taken from other clocks
        /// are not comparable.
        /// </summary>
        public static TimeSpan Since(TimeSpan time) => Now - time;

        public static double SecondsSince(TimeSpan time) => Since(time).TotalSeconds;
    }
}
