/*
 * Builds the summary for a control workout, which has no workout definition. It makes a
 * placeholder WorkoutDetail from the activity's power and heart-rate series and hands it, with
 * that plot data, to WorkoutActivitySummaryViewModel. Everything else comes from the base class.
 */
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Career.Session;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Workout.Model;

namespace Sydenor.Backend.Activity.Summary.Model
{
    public class ControlWorkoutActivitySummaryViewModel : WorkoutActivitySummaryViewModel
    {
        #region Constructors

        /// <summary>
        /// The static helper runs before the base constructor and fills plotData through the out
        /// variable. This way the base call receives the placeholder and the effort data built from
        /// the same samples.
        /// </summary>
        public ControlWorkoutActivitySummaryViewModel(ITrainingActivity activity, IEnumerable<CareerTrainingSession> sessions, RouteDetail route, IReadOnlyList<PersonalRecords.Model.PersonalRecordItem> personalRecords) :
            base(activity, sessions, route, CreateDummyWorkoutForControlWorkoutMode(activity, out var plotData), personalRecords, plotData)
        {
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Creates a dummy WorkoutDetail for Control Workout mode. There is not any Workout associated 
        /// with Control Workout.
        /// </summary>
        /// <param name="activity"></param>
        /// <returns>Dummy WorkoutDetail that will be used only in WorkoutActivitySummaryViewModel constructor and nothing else.</returns>
        private static WorkoutDetail CreateDummyWorkoutForControlWorkoutMode(ITrainingActivity activity, out WorkoutRunEffortData plotData)
        {
            activity.Timeseries.TryGetValue(SydenorAttribute.Power, out IReadOnlyList<double> power);
            activity.Timeseries.TryGetValue(SydenorAttribute.HeartRate, out IReadOnlyList<double> heartRate);

            // A missing series leaves TryGetValue's out value null, which falls back to an empty
            // list.
            List<double> powerSamples = power?.ToList() ?? new List<double>();
            List<double> heartRateSamples = heartRate?.ToList() ?? new List<double>();

            plotData = new WorkoutRunEffortData(powerSamples, heartRateSamples, null);

            // One less than the power sample count: 3601 samples give 3600, and no power samples
            // give -1.
            var duration = plotData.PowerSamples.Count - 1;
            // The WorkoutType cast maps between the two enums by underlying numeric value.
            var dummyJson = new SoldeTia.Bff.Model.Response.WorkoutDetailContractData
            {
                Id = -1,
                Name = "Control Workout Dummy Workout",
                WorkoutType = (SoldeTia.Bff.Model.Response.WorkoutType)activity.WorkoutType,
                Duration = duration,
                Intervals = new List<SoldeTia.Bff.Model.Response.WorkoutSegment>()
            };

            var dummyWd = new WorkoutDetail(dummyJson, false);

            return dummyWd;
        }

        #endregion

    }
}
