/*
 * Collects achievement insights for an activity summary and exposes only the first one. The
 * constructor runs three checks in a fixed order: group ride performance, personal record on the
 * route, then beating the route's estimated time. Each check that applies adds a display model
 * with a title, icon, colour and up to two labelled values. Because GetInsight returns the first
 * entry, that order sets priority. Times are shown as hours, minutes and seconds, and the personal
 * record gap is rounded to a readable unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Utils;
using PeldaRia.Utils;

namespace Sydenor.Backend.Activity.Summary.Model
{
    public class ActivitySummaryInsightViewModel
    {
        public string Title { get; }

        public string Icon { get; }
        public string Color { get; }

        public string PrimaryValueTitle { get; }
        public string PrimaryValue { get; }

        public string SecondaryValueTitle { get; }
        public string SecondaryValue { get; }

        public ActivitySummaryInsightViewModel(string title, string icon, string color,string primaryValueTitle = null, string primaryValue = null, string secondaryValueTitle = null, string secondaryValue = null)
        {
            Title = title;
            Icon = icon;
            Color = color;
            PrimaryValueTitle = primaryValueTitle;
            PrimaryValue = primaryValue;
            SecondaryValueTitle = secondaryValueTitle;
            SecondaryValue = secondaryValue;
        }

        /// <summary>
        /// A value is shown only when both its text and its title are non-empty.
        /// </summary>
        public bool HasPrimaryValue()
        {
            return !PrimaryValue.IsNullOrEmpty() && !PrimaryValueTitle.IsNullOrEmpty();
        }
        
        public bool HasSecondaryValue()
        {
            return !SecondaryValue.IsNullOrEmpty() && !SecondaryValueTitle.IsNullOrEmpty();
        }
    }

    public class ActivitySummaryInsightsViewModel
    {
        private readonly IList<ActivitySummaryInsightViewModel> insights;

        public ActivitySummaryInsightsViewModel(
            ITrainingActivity activity,
            RouteDetail route,
            EventDetail eventDetail)
        {
            insights = new List<ActivitySummaryInsightViewModel>();
            // This call order is the display priority, since only the first added insight is read.
            TryAddGroupRidePerformanceInsight(activity, eventDetail);
            TryAddPersonalRecordOnRouteInsight(activity, route);
            TryAddEstimatedTimeBeatInsight(activity, route);
        }

        public bool HasInsight => !insights.IsNullOrEmpty();

        public ActivitySummaryInsightViewModel GetInsight()
        {
            return insights.FirstOrDefault();
        }

        private void TryAddPersonalRecordOnRouteInsight(ITrainingActivity activity, RouteDetail route)
        {
            // Only a completed route ridden at an unmodified reality level can set a personal
            // record.
            if (!activity.IsRouteCompleted() || activity.RealityLevelModified)
            {
                return;
            }

            var timeSpan = TimeSpan.FromSeconds(activity.ElapsedTimeInSeconds);

            // The difference is positive only when this ride beat the stored record; e.g. a record
            // of 45:00 and an elapsed time of 44:30 give 30 seconds. An equal or slower time, or a
            // gap under 1 ms, adds nothing.
            var timeDiff = route.PersonalRecord - timeSpan;
            if (timeDiff.TotalMilliseconds < 1)
            {
                return;
            }

            var title = I18n.Get("ActivitySummaryInsightsPersonalRecordDiffTitle", FormatTimeDiff(timeDiff));
            var primaryValueTitle = I18n.Get("ActivitySummaryInsightsPersonalRecordNewPR");
            var primaryValue = FormatTime(timeSpan);
            var secondaryValueTitle = I18n.Get("ActivitySummaryInsightsPersonalRecordPreviousPR");
            var secondaryValue = FormatTime(route.PersonalRecord);

            var model = new ActivitySummaryInsightViewModel(title, "Images/Vector/icon-stopwatch","#F68D40",
                primaryValueTitle,
                primaryValue, secondaryValueTitle, secondaryValue);

            insights.Add(model);
        }

        private void TryAddEstimatedTimeBeatInsight(ITrainingActivity activity, RouteDetail route)
        {
            if (!activity.IsRouteCompleted())
            {
                return;
            }

            // Uses moving time, while the personal record check uses elapsed time.
            var timeSpan = TimeSpan.FromSeconds(activity.MovingTimeInSeconds);
            var eta = route.RouteOverview.EstimatedTime;
            // The insight appears only when the estimated time is strictly greater than the moving
            // time.
            if (eta <= timeSpan)
            {
                return;
            }

            var title = I18n.Get("ActivitySummaryInsightsEstimatedTimeTitle");
            var primaryValueTitle = I18n.Get("ActivitySummaryInsightsEstimatedTimeYourTime");
            var primaryValue = FormatTime(timeSpan);
            var secondaryValueTitle = I18n.Get("EtaLabel");
            var secondaryValue = FormatTime(eta);
            var model = new ActivitySummaryInsightViewModel(title, "Images/Vector/icon-stopwatch","#4FAAFF", 
                primaryValueTitle,
                primaryValue, secondaryValueTitle, secondaryValue);
            insights.Add(model);
        }

        private void TryAddGroupRidePerformanceInsight(ITrainingActivity activity,EventDetail eventDetail)
        {
            if (activity.ActivityType != ActivityTrainingType.GroupRide || !(eventDetail is EventGroupRideDetail groupRide))
            {
                return;
            }

            // The leader gets a title-only insight with no values and skips the power savings
            // check.
            var isCurrentUserLeader = groupRide.LeaderId == activity.UserSnapshot.FirebaseUid;
            if (isCurrentUserLeader)
            {
                var model = new ActivitySummaryInsightViewModel(
                    title: I18n.Get("ActivitySummaryInsightsGroupRiderLeaderTitle"),
                    icon: "Images/Vector/icon-leader", 
                    color: "#FCCD00");
                
                insights.Add(model);
                return;
            }

            // Savings are stored as a fraction and shown as a truncated whole percent: 0.237
            // becomes 23.7 and displays as "23 %". A missing value shows "0 %".
            var powerSavingPercentage = (activity.GroupRidePowerSavingPercentage ?? 0) * 100.0;
            // Average power only decides whether the insight is shown; without power stats nothing
            // is added.
            var powerAvg = activity.TimeseriesStats.TryGetValue(SydenorAttribute.Power, out var powerStats)
                ? powerStats.Avg
                : double.NaN;

            if (double.IsNaN(powerAvg))
            {
                return;
            }

            var title = I18n.Get("ActivitySummaryInsightsGroupRidePerformanceTitle");
            var primaryValueTitle = I18n.Get("ActivitySummaryInsightsGroupRidePerformancePowerSavings");
            var primaryValue = $"{(int)powerSavingPercentage} %";
            
            var insightVM = new ActivitySummaryInsightViewModel(title,
                "Images/Vector/icon-power","#8F8BA7",
                primaryValueTitle,
                primaryValue);

            insights.Add(insightVM);
        }
        
        
        private static string FormatTime(TimeSpan time)
        {
            return TimeFormatter.Format(time.TotalSeconds, TimeFormat.HoursMinutesSeconds);
        }
        
        private static string FormatTimeDiff(TimeSpan time)
        {
            // A gap under a millisecond displays as zero seconds.
            if (time.TotalMilliseconds < 1)
            {
                return I18n.Get("TimeToTextAbbreviationSeconds", 0L);
            }

            // Hours and minutes round to the nearest whole value; e.g. 1 h 40 min shows as 2
            // hours.
            if (time.TotalHours >= 1)
            {
                return I18n.Get("TimeToTextHours", (long)Math.Round(time.TotalHours));
            }

            if (time.TotalMinutes >= 1)
            {
                return I18n.Get("TimeToTextMinutes", (long)Math.Round(time.TotalMinutes));
            }

            // Decimal places grow as the gap shrinks: 12.4 s shows 12, 0.47 s shows 0.5, 0.05 s
            // shows 0.05 and 0.004 s shows 0.004.
            var value = time.TotalSeconds switch
            {
                > 0.1 when time.TotalSeconds > 1 => $"{time.TotalSeconds:0}",
                > 0.1 => $"{time.TotalSeconds:0.0}",
                > 0.01 => $"{time.TotalSeconds:0.00}",
                _ => $"{time.TotalSeconds:0.000}",
            };

            return I18n.Get("TimeToTextAbbreviationSeconds", value);
        }
    }
}
