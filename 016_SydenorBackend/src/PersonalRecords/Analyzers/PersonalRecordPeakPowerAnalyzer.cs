/*
 * Scores an activity by the rider's peak power over the interval fixed at construction. Separate
 * instances can therefore track peak power over different interval lengths.
 */
using System;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Training.Riders;

namespace Sydenor.Backend.PersonalRecords.Analyzers
{
    public class PersonalRecordPeakPowerAnalyzer : PersonalRecordAnalyzer
    {
        private TimeSpan Interval { get; }

        public PersonalRecordPeakPowerAnalyzer(TimeSpan interval)
        {
            Interval = interval;
        }
        
        protected override double AchievedValue(ITrainingActivity trainingActivity, IRealRider realRider)
        {
            return realRider.GetPeakPower(Interval);
        }
    }
}
