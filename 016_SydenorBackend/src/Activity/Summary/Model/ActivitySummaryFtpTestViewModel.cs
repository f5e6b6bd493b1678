/*
 * Pairs an FTP test result with the user's previous FTP so the summary can show the new value,
 * whether it rose and whether the test counts as completed.
 */
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Activity.Model.DataContainer;
using Sydenor.Backend.Workout.Model;

namespace Sydenor.Backend.Activity.Summary.Model
{
    public class ActivitySummaryFtpTestViewModel
    {
        public ActivityWorkoutFtpTestResultData FtpResult { get; }
        public double UserFtp { get; }

        /// <summary>
        /// A missing result reads as an FTP of 0.
        /// </summary>
        public int NewFtp => FtpResult?.Ftp ?? 0;
        public bool FtpIncreased => NewFtp > UserFtp;

        public ActivitySummaryFtpTestViewModel(ActivityWorkoutFtpTestResultData ftpTestResult, double userFtp)
        {
            UserFtp = userFtp;
            FtpResult = ftpTestResult;
        }

        public bool IsCompleted
        {
            get
            {
                if (FtpResult != null)
                {
                    switch (FtpResult.WorkoutType)
                    {
                        // A ramp test counts as completed only past segment index 2. A 20-minute
                        // test always counts. Any other type, or no result, gives false.
                        case WorkoutType.RampTest when FtpResult.LastCompletedTestSegmentIndex > 2:
                        case WorkoutType.FtpTest20Minutes:
                            return true;
                    }
                }

                return false;
            }
        }
    }
}
