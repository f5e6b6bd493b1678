/*
 * Reports the time elapsed since this instance was built, using a stopwatch that starts in the
 * constructor.
 */
using System;
using System.Diagnostics;

namespace PeldaRia.Utils.Clocks
{
    public class ClockDefault : IClock
    {
        private readonly Stopwatch Stopwatch;

        public ClockDefault()
        {
            this.Stopwatch = Stopwatch.StartNew();
        }

        public TimeSpan Now => this.Stopwatch.Elapsed;
        /// <summary>
        /// The stopwatch's ticks per second, shared by all instances.
        /// </summary>
        public static readonly long Frequency = Stopwatch.Frequency;
        public static readonly bool IsHighResolution = Stopwatch.IsHighResolution;
    }
}
