/*
 * Scores an activity by its elevation gain in metres, so the largest climb becomes the
 * biggest-climb record.
 */
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Training.Riders;

namespace Sydenor.Backend.PersonalRecords.Analyzers
{
    public class PersonalRecordBiggestClimbAnalyzer : PersonalRecordAnalyzer
    {
        protected override double AchievedValue(ITrainingActivity trainingActivity, IRealRider realRider)
        {
            return trainingActivity.ElevationGainInMetres;
        }
    }
}
