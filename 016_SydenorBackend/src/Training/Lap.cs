/*
 * Lap records one lap's start and end offsets in moving time, elapsed time and distance, and gets
 * its durations and length by subtraction. At construction it copies each attribute buffer's
 * running average and sample count into StatsOnLapCreation. GetAverageSinceCreation later
 * subtracts that copy from the buffer's current totals to get the average over this lap alone.
 * ValueStats holds one such copy, and Pause records a pause's start offsets and duration.
 */
using System.Collections.Generic;
using Sydenor.Backend.Training.Analytics;
using Sydenor.Backend.Training.Sample;

namespace Sydenor.Backend.Training
{
    public class Lap
    {
        public string Name { get; }
        public double StartOffsetMovingTime { get; }
        public double StartOffsetElapsedTime { get; }
        public double EndOffsetMovingTime { get; }
        public double EndOffsetElapsedTime { get; }
        public double StartDistance { get; }
        public double EndDistance { get; }

        public double MovingTime => EndOffsetMovingTime - StartOffsetMovingTime;
        public double ElapsedTime => EndOffsetElapsedTime - StartOffsetElapsedTime;
        public double Distance => EndDistance - StartDistance;

        /// <summary>
        /// Filled only by the constructor and empty when no buffers are passed, so averages since
        /// creation then fall back to the whole-buffer average.
        /// </summary>
        public Dictionary<SydenorAttribute, ValueStats> StatsOnLapCreation { get; } = new();

        public Lap(string name, 
            double startOffsetMovingTime, 
            double startOffsetElapsedTime,
            double endOffsetMovingTime, 
            double endOffsetElapsedTime,
            double startDistance, 
            double endDistance,
            Dictionary<SydenorAttribute, ActivityValuesBuffer> samplesBuffers = null)
        {
            Name = name;
            StartOffsetMovingTime = startOffsetMovingTime;
            StartOffsetElapsedTime = startOffsetElapsedTime;
            EndOffsetMovingTime = endOffsetMovingTime;
            EndOffsetElapsedTime = endOffsetElapsedTime;
            StartDistance = startDistance;
            EndDistance = endDistance;

            AddStats(samplesBuffers);
        }

        /// <summary>
        /// Recovers the lap-only mean from running totals. For example, if the buffer now averages
        /// 200 over 30 samples and the copy held 180 over 10, the result is (200*30 - 180*10) / 20
        /// = 210.
        /// </summary>
        public double GetAverageSinceCreation(SydenorAttribute attribute, ActivityValuesBuffer currentBuffer)
        {
            if (currentBuffer == null)
            {
                return double.NaN;
            }
            
            if (!StatsOnLapCreation.TryGetValue(attribute, out var lapStats) || lapStats == null)
            {
                return currentBuffer.Average;
            }
            
            // Zero or negative when no new samples arrived after the lap began, so the latest
            // value stands in rather than dividing by zero or a negative count.
            int lapSamplesCount = currentBuffer.AverageSamplesCount - lapStats.AverageSamplesCount;

            if (lapSamplesCount <= 0)
            {
                return currentBuffer.LastValue;
            }

            if (lapStats.AverageSamplesCount <= 0)
            {
                // If the value did not exist before then currentBuffer's average since the lap
                // was created is currentBuffer's average. 
                return currentBuffer.Average;
            }
            
            double currentAverage = currentBuffer.Average;
            double lapAverage = lapStats.Average;

            // lapSamplesCount is positive here because of the check above, so the division is
            // always defined.
            return (currentAverage * currentBuffer.AverageSamplesCount - lapAverage * lapStats.AverageSamplesCount)
                      / lapSamplesCount;
        }

        private void AddStats(Dictionary<SydenorAttribute, ActivityValuesBuffer> samplesBuffers)
        {
            if (samplesBuffers == null)
            {
                return;
            }

            foreach (var (attribute, buffer) in samplesBuffers)
            {
                // Stores plain numbers, so samples added to the buffer later cannot change this
                // lap's starting figures.
                StatsOnLapCreation.Add(attribute, new ValueStats(buffer.Average, buffer.AverageSamplesCount));
            }
        }
    }

    public class ValueStats
    {
        public double Average { get; }
        public int AverageSamplesCount { get; }

        public ValueStats(double average, int averageSamplesCount)
        {
            Average = average;
            AverageSamplesCount = averageSamplesCount;
        }
    }

    public class Pause
    {
        public double StartOffsetMovingTime { get; }
        public double StartOffsetElapsedTime { get; }
        public double Duration { get; }
        
        public Pause(double startOffsetMovingTime, double startOffsetElapsedTime, double duration)
        {
            StartOffsetMovingTime = startOffsetMovingTime;
            StartOffsetElapsedTime = startOffsetElapsedTime;
            Duration = duration;
        }
    }
}
