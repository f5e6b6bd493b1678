/*
 * Builds the summary for a workout, keeping the workout detail, effort data, execution score and
 * FTP test result. Earned coins come from the score or from the test outcome.
 * ControlWorkoutActivitySummaryViewModel reuses it with a placeholder workout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Career.Session;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Workout.Model;

namespace Sydenor.Backend.Activity.Summary.Model
{
    public class WorkoutActivitySummaryViewModel : ActivitySummaryViewModel
    {
        #region Constructors

        public WorkoutActivitySummaryViewModel(ITrainingActivity activity, IEnumerable<CareerTrainingSession> sessions, RouteDetail route, WorkoutDetail workout, IReadOnlyList<PersonalRecords.Model.PersonalRecordItem> personalRecords, WorkoutRunEffortData workoutEffort = null) :
            base(activity, sessions, route, personalRecords, null, workout)
        {
            
            Workout = workout;
            WorkoutEffort = workoutEffort;
            // Missing execution data gives a score of 0.
            WorkoutExecution = new ActivitySummaryWorkoutExecutionViewModel(activity.WorkoutExecutionData?.TotalScorePercentage ?? 0);

            // An FTP test pays full coins only when its result is completed, and an FTP test with
            // no result sets no coins here.
            if (Workout.IsFtpTest && activity.FtpTestResult != null)
            {
                FtpTestResult = new ActivitySummaryFtpTestViewModel(activity.FtpTestResult, activity.UserSnapshot.Ftp);

                if (FtpTestResult.IsCompleted)
                {
                    EarnedCoins = Workout.CoinsForCompletion;
                }
            }
            else if (!Workout.IsFtpTest)
            {
                // Coins scale with Value as a percentage, rounded up and capped. 50 coins with a
                // Value of 80 give 40, and a Value of 120 gives 60, which is capped at 50.
                EarnedCoins = Math.Min(Workout.CoinsForCompletion, (int)Math.Ceiling(Workout.CoinsForCompletion * WorkoutExecution.Value / 100));
            }
        }

        #endregion

        #region Public Properties

        public WorkoutDetail Workout { get; }

        public WorkoutRunEffortData WorkoutEffort { get; }

        public ActivitySummaryWorkoutExecutionViewModel WorkoutExecution { get; }

        public ActivitySummaryFtpTestViewModel FtpTestResult { get; }

        #endregion
    }
}
