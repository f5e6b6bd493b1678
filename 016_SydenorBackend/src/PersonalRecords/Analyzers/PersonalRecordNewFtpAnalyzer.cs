/*
 * Scores an activity by FTP. An FTP-test workout with a result yields the tested FTP; any other
 * activity, or a test without a result, falls back to the user snapshot's estimated FTP.
 */
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Training.Riders;

namespace Sydenor.Backend.PersonalRecords.Analyzers
{
    public class PersonalRecordNewFtpAnalyzer : PersonalRecordAnalyzer
    {
        protected override double AchievedValue(ITrainingActivity trainingActivity, IRealRider realRider)
        {
            if (trainingActivity.ActivityType == ActivityTrainingType.WorkoutFtpTest && trainingActivity.FtpTestResult != null)
            {
                return trainingActivity.FtpTestResult.Ftp;
            }
            return trainingActivity.UserSnapshot.EstimatedFtp;
        }
    }
}
