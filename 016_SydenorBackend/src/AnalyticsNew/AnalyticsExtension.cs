/*
 * Converts app-side values into the values the analytics layer records. A subscription's flags
 * become an analytics subscription category, and an activity training type becomes an analytics
 * training type. Panorama modes and login types become lowercase strings, and an event manager is
 * asked for a collector for the app start event. Every mapping except the last depends only on its
 * input.
 */
using System;
using PeldaRia.Analytics;
using PeldaRia.Analytics.Model;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.AnalyticsNew.Model;
using Sydenor.Backend.Auth.Model;
using Sydenor.Backend.Training.Analytics;
using Sydenor.Backend.User.Subscription.Model;

namespace Sydenor.Backend.AnalyticsNew
{
    public static class AnalyticsExtension
    {
        public static AnalyticsSubscriptionType ToAnalyticsSubscriptionType(this UserSubscription subscription)
        {
            // Checks run in order and the first match wins. A valid subscription outside trial is
            // Valid whatever its pause flag, and Paused is reached only when none of the earlier
            // conditions hold.
            if (subscription.IsValid && !subscription.IsInTrial)
                return AnalyticsSubscriptionType.Valid;
            if (subscription.IsTrialActive)
                return AnalyticsSubscriptionType.ActiveTrial;
            // An expired subscription outside trial counts as ExpiredSubscription only when
            // HasAvailableSubscription is set and it is not paused; otherwise the later checks
            // decide.
            if (subscription.IsExpired && !subscription.IsInTrial && subscription.HasAvailableSubscription && !subscription.IsPaused)
                return AnalyticsSubscriptionType.ExpiredSubscription;
            if (subscription.IsExpired && subscription.IsInTrial)
                return AnalyticsSubscriptionType.ExpiredTrial;
            if (subscription.IsPaused)
                return AnalyticsSubscriptionType.Paused;
            return AnalyticsSubscriptionType.NotPurchased;
        }

        public static AnalyticTrainingType ToAnalyticTrainingType(this ActivityTrainingType activityTrainingType)
        {
            // Several activity types share one analytics type: both workout kinds map to Workout,
            // Race and GroupRide map to Event, and Route plus any unlisted type map to Training.
            switch (activityTrainingType)
            {
                case ActivityTrainingType.Route:
                    return AnalyticTrainingType.Training;
                case ActivityTrainingType.Workout:
                    return AnalyticTrainingType.Workout;
                case ActivityTrainingType.WorkoutFtpTest:
                    return AnalyticTrainingType.Workout;
                case ActivityTrainingType.Race:
                    return AnalyticTrainingType.Event;
                case ActivityTrainingType.GroupRide:
                    return AnalyticTrainingType.Event;
                case ActivityTrainingType.PowerControlWorkout:
                    return AnalyticTrainingType.PowerControlWorkout;
                default:
                    return AnalyticTrainingType.Training;
            }
        }

        public static string ToAnalyticValue(this AnalyticPanoramaModeType modeType)
        {
            switch (modeType)
            {
                case AnalyticPanoramaModeType.Training:
                    return "training";
                case AnalyticPanoramaModeType.Spectator:
                    return "spectator";
                default:
                    // Other modes fall back to their lowercased enum name, so a mode without its
                    // own case still gets a value.
                    return modeType.ToString().ToLower();
            }
        }
        
        public static string ToAnalyticValue(this AuthType loginType)
        {
            // Only email/password login has a value; every other login type reports an empty
            // string.
            return loginType == AuthType.EmailPass ? "email" : "";
        }

        /// <summary>
        /// The event sent once when the app starts; the registered contexts go with it.
        /// </summary>
        public static IAnalyticEventDataCollector CreateAppStartEvent(this IAnalyticEventManager analyticEventManager)
        {
            return analyticEventManager.CreateEventDataCollector(AnalyticConstants.AppStartEvent);
        }
    }
}
