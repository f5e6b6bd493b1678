/*
 * Builds the activity_completed_context analytics context through a fluent API. Each method writes
 * one or a few named parameters into the inherited DataCollector and returns the same instance for
 * chaining. Init runs the base Init, marks the context as applying to five event names and sets
 * its version. WithAnalyticData, WithWarmUp and WithCoolDown are phase presets that chain the
 * single-parameter setters. Times, reality level and ratios pass through Round before they are
 * stored, and enums are turned into strings by Convert and ToContextAnalyticsValue.
 */
namespace Sydenor.Backend.Training.Analytics
{
    using System;
    using global::Sydenor.Backend.Activity;
    using global::PeldaRia.Analytics.Common;
    using global::PeldaRia.Analytics;
    using JetBrains.Annotations;

    [UsedImplicitly]
    public class ActivityCompletedAnalyticsContextCollector : BaseGenericAnalyticsContextDataCollector
    {
        public override string ContextName => "activity_completed_context";

        public override void Init(IAnalyticContextDataCollector contextDataCollector)
        {
            base.Init(contextDataCollector);
            // The list includes activity_video_performance and activity_performance, which are the
            // EventName values of the two event collectors in this namespace, so this context is
            // set to apply to those events as well.
            DataCollector
                .WithApplyFor("activity_completed")
                .WithApplyFor("tutorial_ride_completed")
                .WithApplyFor("activity_video_performance")
                .WithApplyFor("activity_performance")
                .WithApplyFor("activity_network_event")
                .WithVersion("1-0-1");
        }

        /// <summary>
        /// Preset for the main phase. Phase becomes activity through Convert's default arm. Route
        /// completion comes from GetCompletePercent as a 0 to 100 value, which WithRouteCompletion
        /// scales to 0 to 1. Drafting and pin teleport are always false, and mp_limitation is
        /// written as the empty string that ToContextAnalyticsValue returns for NoLimitation.
        /// </summary>
        public ActivityCompletedAnalyticsContextCollector WithAnalyticData(IAnalyticTraining training)
        {
            var analyticsData = training.GetAnalyticsData();
            return WithPhase(ActivityPhase.Normal)
                .WithElapsedTime(analyticsData.Time)
                .WithMovingTime(training.MovingTime)
                .WithRealityLevel(analyticsData.RealityLevel)
                .WithRouteCompletion(analyticsData.GetCompletePercent())
                .WithGhostRiderCount(analyticsData.GhostRiderCount)
                .WithPacePartnerSettings(analyticsData.PacePartnerSettings)
                .WithVirtualRidersCount(analyticsData.VirtualRiderCount)
                .WithDrafting(false)
                .WithPinTeleportUsed(false)
                .WithMpLimitation(MPCommon.Messages.ConnectionLimitationStatus.NoLimitation);
        }

        /// <summary>
        /// The warm-up and cool-down presets zero the reality level, completion and rider counts.
        /// Unlike WithAnalyticData, they write neither pace_partner_settings nor mp_limitation.
        /// </summary>
        public ActivityCompletedAnalyticsContextCollector WithWarmUp(Route.WarmupTraining warmUp)
        {
            return WithPhase(ActivityPhase.Warmup)
                .WithDrafting(false)
                .WithElapsedTime(warmUp.Time)
                .WithMovingTime(warmUp.MovingTime)
                .WithRealityLevel(0)
                .WithRouteCompletion(0)
                .WithGhostRiderCount(0)
                .WithVirtualRidersCount(0)
                .WithPinTeleportUsed(false);
        }

        public ActivityCompletedAnalyticsContextCollector WithCoolDown(Route.CooldownTraining cooldown)
        {
            return WithPhase(ActivityPhase.Cooldown)
                .WithDrafting(false)
                .WithElapsedTime(cooldown.Time)
                .WithMovingTime(cooldown.MovingTime)
                .WithRealityLevel(0)
                .WithRouteCompletion(0)
                .WithGhostRiderCount(0)
                .WithVirtualRidersCount(0)
                .WithPinTeleportUsed(false);
        }

        public ActivityCompletedAnalyticsContextCollector WithPhase(ActivityPhase phase)
        {
            return WithPhase(Convert(phase));
        }

        public ActivityCompletedAnalyticsContextCollector WithElapsedTime(double elapsedTime)
        {
            // Round keeps four decimals, so 12.345678 seconds is stored as 12.3457.
            DataCollector.WithParameterValue("elapsed_time_seconds", Round(elapsedTime));
            return this;
        }

        public ActivityCompletedAnalyticsContextCollector WithMovingTime(double movingTime)
        {
            DataCollector.WithParameterValue("moving_time_seconds", Round(movingTime));
            return this;
        }

        public ActivityCompletedAnalyticsContextCollector WithRouteCompletion(double? percent)
        {
            // A null percent writes no route_completion parameter at all. Otherwise the value is
            // scaled and capped: 87.5 becomes 0.875, and 150 becomes 1.5, which is capped to 1.
            // Values below zero are not raised, so -5 is stored as -0.05.
            if (percent != null)
            {
                DataCollector.WithParameterValue("route_completion", Math.Min(Round(percent.Value / 100d), 1d));
            }

            return this;
        }

        public ActivityCompletedAnalyticsContextCollector WithPowerAvailability(double powerAvailability)
        {
            // No division happens here, unlike route completion, so the input is treated as a
            // fraction already. 0.73456 is stored as 0.7346 and anything above 1 as 1.
            DataCollector.WithParameterValue("power_availability", Math.Min(Round(powerAvailability), 1d));
            return this;
        }

        public ActivityCompletedAnalyticsContextCollector WithVideoDisplay(bool videoDisplay)
        {
            DataCollector.WithParameterValue("video_displayed", videoDisplay);
            return this;
        }

        public ActivityCompletedAnalyticsContextCollector WithDrafting(bool drafting)
        {
            DataCollector.WithParameterValue("drafting", drafting);
            return this;
        }

        public ActivityCompletedAnalyticsContextCollector WithGhostRiderCount(int count)
        {
            DataCollector.WithParameterValue("ghost_riders_count", count);
            return this;
        }

        public ActivityCompletedAnalyticsContextCollector WithPacePartnerSettings(AnalyticPacePartnerSettings settings)
        {
            // Null settings leave pace_partner_settings unwritten rather than storing an empty
            // value.
            if(settings == null) return this;

            // The options from GetMutableCopy get a DecimalConverter before serialization, so the
            // decimal power values are written through that converter. The resulting JSON string,
            // using the snake_case names from the JsonPropertyName attributes, becomes the
            // parameter value.
            var options = Sydenor.PeldaRia.ThirdParty.SystemTextJson.JsonOptionsProvider.GetMutableCopy();
            options.Converters.Add(new Sydenor.PeldaRia.ThirdParty.SystemTextJson.Converters.DecimalConverter());
            DataCollector.WithParameterValue("pace_partner_settings", Sydenor.PeldaRia.ThirdParty.SystemTextJson.JsonUtils.ToJSON(settings, options));
            return this;
        }

        public ActivityCompletedAnalyticsContextCollector WithVirtualRidersCount(int count)
        {
            DataCollector.WithParameterValue("virtual_riders_count", count);
            return this;
        }

        public ActivityCompletedAnalyticsContextCollector WithRealityLevel(double level)
        {
            DataCollector.WithParameterValue("reality_level", Round(level));
            return this;
        }

        public ActivityCompletedAnalyticsContextCollector WithPinTeleportUsed(bool used)
        {
            DataCollector.WithParameterValue("pin_teleport_used", used);
            return this;
        }

        /// <summary>
        /// Private overload that stores the already converted phase string; the public overload
        /// reaches it through Convert.
        /// </summary>
        private ActivityCompletedAnalyticsContextCollector WithPhase(string phase)
        {
            DataCollector.WithParameterValue("phase", phase);
            return this;
        }

        /// <summary>
        /// The enum is turned into text by ToContextAnalyticsValue; for example, both limitation
        /// flags together give the single string outgoing, incomming.
        /// </summary>
        public ActivityCompletedAnalyticsContextCollector WithMpLimitation(MPCommon.Messages.ConnectionLimitationStatus status) =>
            WithMpLimitation(status.ToContextAnalyticsValue());

        private ActivityCompletedAnalyticsContextCollector WithMpLimitation(string limit)
        {
            DataCollector.WithParameterValue("mp_limitation", limit);
            return this;
        }

        /// <summary>
        /// Normal, and any other value not listed, maps to activity.
        /// </summary>
        private static string Convert(ActivityPhase phase)
        {
            return phase switch
            {
            ActivityPhase.Warmup => "warm_up",
            ActivityPhase.Cooldown => "cool_down",
            _ => "activity"
            };
        }

        /// <summary>
        /// Rounds to four decimal places with the default midpoint rule of Math.Round, which is
        /// round half to even.
        /// </summary>
        private static double Round(double value) => Math.Round(value, 4);
    }
}
