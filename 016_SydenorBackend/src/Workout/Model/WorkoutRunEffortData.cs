/*
 * Holds the power, heart rate and distance samples of a workout run and a list of interval skips.
 * It is built either from a rider's sample buffers or from lists the caller gives. Skips always
 * starts empty.
 */
using System.Collections.Generic;
using Sydenor.Backend.Training.Riders;
namespace Sydenor.Backend.Workout.Model
{
    public class WorkoutRunEffortData
    {
        public List<double> PowerSamples { get; }
        public List<double> HeartRateSamples { get; }
        public List<double> DistanceSamples { get; }
        public List<WorkoutIntervalSkip> Skips { get; }
        /// <summary>
        /// Converting rider.PowerBuffer samples and rider.GetSamplesBuffer(SydenorAttribute.HeartRate) samples 
        /// into this structure
        /// </summary>
        public WorkoutRunEffortData(RealRider rider)
        {
            // A rider without a power, distance or heart rate buffer leaves that list null here,
            // unlike the list constructor.
            PowerSamples = rider.PowerBuffer?.Samples;
            DistanceSamples = rider.DistanceBuffer?.Samples;
            HeartRateSamples = rider.GetSamplesBuffer(SydenorAttribute.HeartRate)?.Samples;
            Skips = new List<WorkoutIntervalSkip>();
        }

        public WorkoutRunEffortData(List<double> powerSamples, List<double> heartRateSamples, List<double> distanceSamples = null)
        {
            // Null arguments become empty lists, so data built this way never has a null sample
            // list; distance may be omitted entirely.
            PowerSamples = powerSamples ?? new List<double>();
            HeartRateSamples = heartRateSamples ?? new List<double>();
            DistanceSamples = distanceSamples ?? new List<double>();
            Skips = new List<WorkoutIntervalSkip>();
        }
    }
}
