/*
 * Base for activity summary screens: it builds the shared header values and the stats, power-zone,
 * heart-rate-zone, insights and laps sections from one activity. The heart-rate stats are
 * recomputed first, and then each section model reads the activity in its own constructor. Route
 * and personal records are stored as given, and derived classes supply the sessions, route,
 * records and optional event and workout details.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Career;
using Sydenor.Backend.Career.Session;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.PersonalRecords.Model;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Training.Route.RouteSegments;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Utils;
using Sydenor.Backend.Workout.Model;
using PeldaRia.Logging;
using ILogger = NLog.ILogger;

namespace Sydenor.Backend.Activity.Summary.Model
{
    public abstract class ActivitySummaryViewModel
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        
        public Guid ActivityLocalId { get; }
        public Guid TrainingSessionId { get; }
        public string Title { get; }
        public DateTime StartTime { get; }
        public string TrainingTypeTag { get; }
        public int EarnedExperience { get; }
        /// <summary>
        /// The protected setter leaves this value to derived classes; the base constructor never
        /// sets it, so it stays 0 unless they do.
        /// </summary>
        public int EarnedCoins { get; protected set; }
        public IUserSnapshot UserSnapshot { get; }
        public RouteDetail Route { get; }
        public IReadOnlyList<PersonalRecordItem> AchievedRecords { get; }

        public ActivitySummaryStatsViewModel Stats { get; }
        public ActivitySummaryZonesViewModel PowerZones { get; }
        public ActivitySummaryZonesViewModel HeartRateZones { get; }
        public ActivitySummaryLapsViewModel Laps { get; }
        public ActivitySummaryInsightsViewModel Insights { get; }

        protected ActivitySummaryViewModel(ITrainingActivity activity,
            IEnumerable<CareerTrainingSession> sessions,
            RouteDetail route,
            IReadOnlyList<PersonalRecordItem> personalRecords,
            EventDetail eventDetail = null,
            WorkoutDetail workoutDetail = null)
        {
            ActivityLocalId = activity.LocalId;
            TrainingSessionId = activity.TrainingSessionId;
            UserSnapshot = activity.UserSnapshot;

            // This must run before the section models are built, because the heart-rate zones and
            // the laps summary read the heart-rate stats from this same activity.
            RecalculateHeartRateBuffer(activity);
            
            Title = activity.Title;
            // The activity stores UTC, which is converted to the machine's local time zone for
            // display.
            StartTime = activity.StartTimeUtc.ToLocalTime();
            TrainingTypeTag = GetTrainingTypeTag(activity);

            // Experience comes from the first session whose activity id matches; null sessions or
            // no match give 0 before rounding.
            var exp = sessions?.FirstOrDefault(s => s.ActivityLocalId == activity.LocalId)?.PedallingExperience ?? 0;
            EarnedExperience = CareerHelper.RoundExperience(exp);

            Stats = new ActivitySummaryStatsViewModel(activity);
            PowerZones = new ActivitySummaryPowerZonesViewModel(activity);
            HeartRateZones = new ActivitySummaryHeartRateZonesViewModel(activity);
            Insights = new ActivitySummaryInsightsViewModel(activity, route, eventDetail);

            // Laps stays null when the activity has no laps, so consumers must check it before
            // use.
            if (activity.Laps != null && activity.Laps.Any())
            {
                Laps = new ActivitySummaryLapsViewModel(activity, workoutDetail);
            }

            Route = route;
            AchievedRecords = personalRecords;
        }

        private static void RecalculateHeartRateBuffer(ITrainingActivity activity)
        {
            try
            {
                if (activity.TimeseriesStats.TryGetValue(SydenorAttribute.HeartRate, out var timeseriesStats) &&
                    activity.Timeseries.TryGetValue(SydenorAttribute.HeartRate, out var timeseriesData))
                {
                    // The stats object is updated in place from the raw heart-rate buffer, and
                    // only when both the stats and the buffer exist.
                    timeseriesStats.RecalculateStats(timeseriesData, false, true);
                }
            }
            catch (Exception e)
            {
                // Any failure is logged and swallowed, so the summary is still built with the
                // stats as they were.
                Log.Warn(e, "The HR buffer could not be recalculated! Err: {Err}", e.Message);
            }
        }
        
        private static string GetTrainingTypeTag(ITrainingActivity activity)
        {
            // Activity types not listed here get a null tag.
            return activity.ActivityType switch
            {
                ActivityTrainingType.Workout or ActivityTrainingType.PowerControlWorkout or ActivityTrainingType.SlopeControlWorkout =>
                    I18n.Get("ActivitySummaryTrainingTypeTagWorkout"),
                ActivityTrainingType.Route or ActivityTrainingType.Tutorial =>
                    I18n.Get("ActivitySummaryTrainingTypeTagRide"),
                ActivityTrainingType.Race =>
                    I18n.Get("ActivitySummaryTrainingTypeTagRace"),
                ActivityTrainingType.GroupRide =>
                    I18n.Get("ActivitySummaryTrainingTypeTagGroupRide"),
                ActivityTrainingType.WorkoutFtpTest =>
                    I18n.Get("ActivitySummaryTrainingTypeTagFtpTest"),
                _ => null
            };
        }
    }
}
