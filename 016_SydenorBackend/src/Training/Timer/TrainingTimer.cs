using System;
using System.Collections.Generic;
using PeldaRia.Utils.Clocks;

namespace Sydenor.Backend.Training.Timer
{
    /**
     * @brief Timer class used for trainings
     *
     * This class provides a way of mesuring time, it supports pauses.
     * All time units are in seconds.
     *
     * There are two temporal dimensions used throughout this class:
     * Time - is the total time during which the "timer" was run, but with pauses on the time dimention.
     *        For example: a timer is started and runs for 7 seconds, is then paused for 7 seconds
     *        and then runs again for 3 seconds. In this case, the Time would have the value 10.
     * TotalTime - is the real, natural time that has passed. It does not take pauses into account.
     *             In the above example, the TodalTime would be 17.
     *
     * There are methods in this class for converting one value to the other. When paused the TotalTime will
     * still increase, but the Time will stay paused until the clock is resumed.
     */
    public class TrainingTimer
    {
        /// <summary>
        /// A float literal stored as a double. -1.0f is exact, so comparing Started against it
        /// still works.
        /// </summary>
        public const double InvalidTime = -1.0f;

        readonly IClock clock;

        /// <summary>
        /// These three lists only grow between Start calls. Their values rise in order, which the
        /// BinarySearch in IndexOf depends on.
        /// </summary>
        readonly List<double> pauseTotalTimes;
        readonly List<double> resumeTotalTimes;
        readonly List<double> pauseTimes;
        double startClockTime;
        double lastResumeClockTime;

        double time;

        public double Time
        {
            get
            {
                if (Paused)
                    return time;

                // While running, Time is the run time banked at the last pause, plus the time
                // since the last resume.
                return GetClockTime() - lastResumeClockTime + time;
            }
        }

        public double TotalTime
        {
            get
            {
                if (!Started)
                    return 0;

                return GetClockTime() - startClockTime;
            }
        }

        public double LastPauseTime
        {
            get
            {
                if (pauseTimes.Count > 0)
                    return pauseTimes[pauseTimes.Count - 1];

                return InvalidTime;
            }
        }

        public double LastPauseTotalTime
        {
            get
            {
                if (pauseTotalTimes.Count > 0)
                    return pauseTotalTimes[pauseTotalTimes.Count - 1];

                return InvalidTime;
            }
        }

        public bool Paused { get; private set; }
        public bool Started
        {
            get { return startClockTime != InvalidTime; }
        }

        /// <summary>
        /// A null clock falls back to the shared Clock.ClockInstance.
        /// </summary>
        public TrainingTimer(IClock clock = null)
        {
            startClockTime = InvalidTime;
            lastResumeClockTime = InvalidTime;
            pauseTotalTimes = new List<double>();
            resumeTotalTimes = new List<double>();
            pauseTimes = new List<double>();
            time = 0;
            // A new timer counts as paused and not started, so Time reads 0 until Start is called.
            Paused = true;
            
            this.clock = clock ?? Clock.ClockInstance;
        }

        public void Start()
        {
            time = 0;
            pauseTotalTimes.Clear();
            resumeTotalTimes.Clear();
            pauseTimes.Clear();
            startClockTime = GetClockTime();
            lastResumeClockTime = startClockTime;
            Paused = false;
        }

        public void Pause()
        {
            // Repeated pauses are ignored, so each pause adds exactly one entry to each pause
            // list.
            if (Paused)
            {
                return;
            }

            time = Time;
            pauseTotalTimes.Add(TotalTime);
            pauseTimes.Add(time);
            Paused = true;
        }

        public void Resume()
        {
            // Calling Resume before Start marks the timer running without setting startClockTime,
            // so Started stays false and TotalTime stays 0.
            if (Started && !Paused)
            {
                return;
            }

            // Time is read while still paused, so this keeps the banked value.
            time = Time;
            resumeTotalTimes.Add(TotalTime);
            lastResumeClockTime = GetClockTime();
            Paused = false;
        }

        double GetClockTime()
        {
            return clock.Now.TotalSeconds;
        }

        public bool PausedAt(double totalTime)
        {
            if (!Started || totalTime < 0 || totalTime > TotalTime)
            {
                return false;
            }

            if (pauseTotalTimes.Count == 0)
            {
                return false;
            }

            // The pause and resume lists are searched separately. A count that differs means more
            // pauses than resumes lie before totalTime, so the timer was paused then.
            var pauseIndex = IndexOf(totalTime, pauseTotalTimes);
            var resumeIndex = IndexOf(totalTime, resumeTotalTimes);
            return pauseIndex != resumeIndex;
        }

        public bool RunAt(double totalTime)
        {
            if (!Started || totalTime < 0 || totalTime > TotalTime)
            {
                return false;
            }

            if (pauseTotalTimes.Count == 0)
            {
                return true;
            }

            var pauseIndex = IndexOf(totalTime, pauseTotalTimes);
            var resumeIndex = IndexOf(totalTime, resumeTotalTimes);
            return pauseIndex == resumeIndex;
        }

        public double TotalTimeAtTimestamp(TimeSpan timestamp)
        {
            if (!Started)
            {
                return 0;
            }

            return timestamp.TotalSeconds - startClockTime;
        }

        public double TotalTimeAt(double time)
        {
            if (time < 0)
            {
                return 0;
            }

            var totalTime = Time;
            var clockTotalTime = TotalTime;
            // Times at or past the current run time have not happened yet, so the result is
            // positive infinity.
            if (time >= totalTime)
            {
                return double.PositiveInfinity;
            }

            if (pauseTimes.Count == 0)
            {
                return time;
            }

            var index = IndexOf(time, pauseTimes);
            if (index == 0)
            {
                return time;
            }

            var pauseCount = pauseTimes.Count;
            var resumeCount = resumeTotalTimes.Count;
            // Past the last pause with no matching resume is the current pause; this returns the
            // present total time.
            if (index == pauseCount && pauseCount != resumeCount)
            {
                // Running at this time, we should just return the
                // total time that has passed...
                return clockTotalTime;
            }

            // Example: pause at Time 7 (total 7) and resume at total 14. Time 8 maps to 14 + (8 -
            // 7) = 15.
            var startResumeTotalTime = resumeTotalTimes[index - 1];
            var startRunTime = time - pauseTimes[index - 1];
            return startResumeTotalTime + startRunTime;
        }

        // This could theoreticaly also be done in the TotalTimeAt...
        public double TimeAt(double totalTime)
        {
            if (totalTime < 0)
            {
                return 0;
            }

            var clockTotalTime = TotalTime;
            var clockTime = Time;
            if (totalTime >= clockTotalTime)
            {
                return double.PositiveInfinity;
            }

            if (pauseTotalTimes.Count == 0)
            {
                return totalTime;
            }

            var index = IndexOf(totalTime, pauseTotalTimes);
            if (index == 0)
            {
                return totalTime;
            }

            var pauseCount = pauseTotalTimes.Count;
            var resumeCount = resumeTotalTimes.Count;
            if (index == pauseCount && pauseCount != resumeCount)
            {
                // Running at this time, we should just return
                // the time that has passed...
                return clockTime;
            }

            var startPauseTime = pauseTimes[index - 1];
            // Floored at 0 so a total time inside a pause maps to the Time at which that pause
            // began.
            var startRunTime = Math.Max(0, totalTime - resumeTotalTimes[index - 1]);
            return startPauseTime + startRunTime;
        }

        /// <summary>
        /// Returns a flat list of [start, end] pairs in total time, each clipped to [totalTime1,
        /// totalTime2]. An empty or inverted range gives an empty list.
        /// </summary>
        public List<double> PauseTimes(double totalTime1, double totalTime2)
        {
            var result = new List<double>();
            if (!Started)
            {
                return result;
            }

            totalTime1 = Math.Max(0, totalTime1);
            totalTime2 = Math.Max(0, totalTime2);
            if (totalTime1 >= totalTime2)
            {
                return result;
            }

            double resumeTime;
            if (PausedAt(totalTime1))
            {
                // Time1 in pause time, add totalTime1 and the next resume time
                resumeTime = NextResumeAfter(totalTime1);
                result.Add(totalTime1);
                result.Add(Math.Min(resumeTime, totalTime2));
            }

            var pauseTime = NextPauseAfter(totalTime1);
            while (pauseTime < totalTime2)
            {
                // Next pause time in interval, add it and the next resume time
                result.Add(pauseTime);
                resumeTime = NextResumeAfter(pauseTime);
                result.Add(Math.Min(resumeTime, totalTime2));
                // When there is no further resume, this becomes NextPauseAfter(infinity), which is
                // infinity, so the loop stops.
                pauseTime = NextPauseAfter(resumeTime);
            }

            return result;
        }

        /// <summary>
        /// The mirror of PauseTimes: it returns flat [start, end] pairs of running spans.
        /// </summary>
        public List<double> RunningTimes(double totalTime1, double totalTime2)
        {
            var result = new List<double>();
            if (!Started)
            {
                return result;
            }

            totalTime1 = Math.Max(0, totalTime1);
            totalTime2 = Math.Max(0, totalTime2);
            if (totalTime1 >= totalTime2)
            {
                return result;
            }

            double pauseTime;
            if (RunAt(totalTime1))
            {
                // Time1 in run time, add totalTime1 and the next pause time
                pauseTime = NextPauseAfter(totalTime1);
                result.Add(totalTime1);
                result.Add(Math.Min(pauseTime, totalTime2));
            }

            var resumeTime = NextResumeAfter(totalTime1);
            while (resumeTime < totalTime2)
            {
                // Next resume time in interval, add it and the next pause time
                result.Add(resumeTime);
                pauseTime = NextPauseAfter(resumeTime);
                result.Add(Math.Min(pauseTime, totalTime2));
                resumeTime = NextResumeAfter(pauseTime);
            }

            return result;
        }

        public double NextPauseAfter(double totalTime)
        {
            var index = IndexOf(totalTime, pauseTotalTimes);
            if (index == pauseTotalTimes.Count)
            {
                return double.PositiveInfinity;
            }

            return pauseTotalTimes[index];
        }

        public double NextResumeAfter(double totalTime)
        {
            var index = IndexOf(totalTime, resumeTotalTimes);
            if (index == resumeTotalTimes.Count)
            {
                return double.PositiveInfinity;
            }

            return resumeTotalTimes[index];
        }

        /// <summary>
        /// Returns the index of an exact match, or else the insertion point. That equals the count
        /// of entries below the value, or the list length if all are smaller.
        /// </summary>
        static int IndexOf(double value, List<double> values)
        {
            var index = values.BinarySearch(value);
            
            // Binary Search fun... These indexes kind of lie, and point to the index after the 
            // correct index when there is no match. Swap to the real index in that case.
            if (index < 0)
            {
                return ~index;
            }

            return index;
        }
    }
}
