/*
 * Aggregates a batch of API check attempts into success and failure counts and the minimum,
 * maximum and average round-trip times.
 */
namespace Sydenor.Backend.NetworkChecking.Model
{
    public class CheckApiResult
    {
        public CheckApiResult(
            int numberOfSuccesses,
            int numberOfFailures,
            long minTime,
            long maxTime,
            long avgTime)
        {
            NumberOfSuccesses = numberOfSuccesses;
            NumberOfFailures = numberOfFailures;
            MinTime = minTime;
            MaxTime = maxTime;
            AvgTime = avgTime;
        }

        public int NumberOfSuccesses { get; }
        public int NumberOfFailures { get; }
        
        public int TotalCount => NumberOfSuccesses + NumberOfFailures;

        public long MinTime { get; }
        public long MaxTime { get; }
        public long AvgTime { get; }

        /// <summary>
        /// Percentages from 0 to 100; for example, 3 successes and 1 failure give 75 and 25. The 1d
        /// factor forces floating-point division, and a batch with no attempts gives 0 for both
        /// ratios instead of dividing by zero.
        /// </summary>
        public double SuccessRation => TotalCount != 0 ? 1d * NumberOfSuccesses / TotalCount * 100d : 0;
        public double FailureRation => TotalCount != 0 ? 1d * NumberOfFailures / TotalCount * 100d : 0;
    }
}
