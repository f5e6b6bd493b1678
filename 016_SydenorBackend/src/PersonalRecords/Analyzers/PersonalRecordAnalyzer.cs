/*
 * Decides whether a training activity sets a new personal record. AnalyzeAndCompare first checks
 * the record's training-type filter and rejects activities whose reality level was modified. It
 * then asks the subclass for the achieved value through AchievedValue and compares that value with
 * the stored record and with MinThreshold. On success it returns the value with the activity's
 * start time; every rejection, and any exception from the value or record lookup, gives null.
 * Subclasses only supply AchievedValue.
 */
using System;
using NLog;
using PeldaRia.Logging;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.PersonalRecords.Model.DataContainer;
using Sydenor.Backend.Training.Riders;

namespace Sydenor.Backend.PersonalRecords.Analyzers
{
    public abstract class PersonalRecordAnalyzer
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        public AchievedPersonalRecordData AnalyzeAndCompare(ITrainingActivity trainingActivity, IRealRider realRider,
            PersonalRecordData data)
        {
            if (!FilterActivityType(trainingActivity, data)) return null;
            if (trainingActivity.RealityLevelModified) return null;
            
            double value;
            double record;
            try
            {
                value = AchievedValue(trainingActivity, realRider);
                // A missing record counts as 0. For example, with no record and MinThreshold 100,
                // a value of 120 passes both checks below and is returned.
                record = data.Record?.Value ?? 0;
            }
            catch (Exception exception)
            {
                Log.Warn(exception, "Personal Record Analyzer for {RootId} crashed: {Message}",
                    data.RootId, exception.Message);
                return null;
            }
            // IsNormal rejects zero, NaN, infinities and subnormal values, so an activity with a
            // zero result never sets a record.
            if (!double.IsNormal(value)) return null;
            // Equalling the current record does not count; the value must be strictly greater.
            if (value <= record) return null;
            if (value < data.MinThreshold) return null;
            return new AchievedPersonalRecordData(value, trainingActivity.StartTimeUtc);
        }

        private static bool FilterActivityType(ITrainingActivity trainingActivity, PersonalRecordData data)
        {
            var trainingType = trainingActivity.ActivityType;
            var filter = data.TrainingType;
            
            // exclude CreatorPreview and Unknown 
            if (trainingType == ActivityTrainingType.Unspecified || trainingType == ActivityTrainingType.CreatorPreview)
                return false;
            
            // The filter strings are matched exactly and case-sensitively. "route" accepts every
            // remaining type except the two workout kinds, and any other string is logged as an
            // error and rejected.
            switch (filter)
            {
                case "all":
                    return true;
                case "workout":
                    return trainingType == ActivityTrainingType.Workout ||
                           trainingType == ActivityTrainingType.WorkoutFtpTest;
                case "route":
                    return trainingType != ActivityTrainingType.Workout &&
                           trainingType != ActivityTrainingType.WorkoutFtpTest;
                default:
                    Log.Error("Unknown training type '{Filter}' for personal record {Id}", filter, data.Id);
                    return false;
            }
        }

        /// <summary>
        /// Exceptions thrown here are caught in AnalyzeAndCompare, logged, and turned into a null
        /// result.
        /// </summary>
        protected abstract double AchievedValue(ITrainingActivity trainingActivity, IRealRider realRider);
    }
}
