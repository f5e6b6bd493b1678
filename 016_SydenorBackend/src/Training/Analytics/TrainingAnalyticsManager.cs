/*
 * Sends training analytics through IAnalyticEventManager. Each method registers a context data
 * collector with the activity's properties and then sends named events through an event data
 * collector, tagged with unique ids. The start method registers an ActivityBaseContextCollector;
 * the completion overloads register an ActivityCompletedAnalyticsContextCollector from warmup,
 * cooldown, route training or route analytics data. Every method catches all exceptions and only
 * logs a warning, so analytics failures never reach callers.
 */
using System;
using System.Threading.Tasks;
using JetBrains.Annotations;
using MPCommon.Messages;
using NLog;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Route;
using Sydenor.Backend.Utils.DateTimeHelper;
using Sydenor.Backend.Utils.Training;
using PeldaRia.Analytics;
using PeldaRia.Logging;

namespace Sydenor.Backend.Training.Analytics
{
    /// <summary>
    /// Service used to send training analytics - all user activities
    /// </summary>
    [UsedImplicitly]
    public class TrainingAnalyticsManager : ITrainingAnalyticsManager
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        private readonly IAnalyticEventManager analyticEventManager;

        private readonly IServerDateTimeProvider serverDateTimeProvider;

        private readonly IAnalyticDataRegistration analyticDataRegistration;

        /// <summary>
        /// Initializes a new instance of the <see cref="TrainingAnalyticsManager"/> class.
        /// </summary>
        /// <param name="analyticEventManager">Creates the collectors used to build and send analytic events</param>
        /// <param name="serverDateTimeProvider">Provides server time as corresponding DateTime</param>
        /// <param name="analyticDataRegistration">Register and unregister shared data collectors for common event properties</param>
        public TrainingAnalyticsManager(
            IAnalyticEventManager analyticEventManager,
            IServerDateTimeProvider serverDateTimeProvider,
            IAnalyticDataRegistration analyticDataRegistration)
        {
            this.analyticEventManager = analyticEventManager;
            this.serverDateTimeProvider = serverDateTimeProvider;
            this.analyticDataRegistration = analyticDataRegistration;
        }

        /// <inheritdoc />
        public async Task SendActivityStartRequestedAsync(TrainingPrepareSettingsData settings, bool deviceReady)
        {
            try
            {
                // Runs before the new start context is registered and before any event in this
                // call is sent.
                this.analyticDataRegistration.UnregisterContext("activity_completed_context");

                // The start time comes from server time, but the hour offset is the device's local
                // UTC offset in whole hours, so a +05:30 zone reports 5.
                this.analyticEventManager
                    .CreateContextDataCollector<ActivityBaseContextCollector>()
                    .WithStartUtc(this.serverDateTimeProvider.ServerTimeUtc)
                    .WithHourOffset(DateTimeOffset.Now.Offset.Hours)
                    .WithSettings(settings)
                    .WithPowerSource(deviceReady)
                    .Register();

                // The settings' event session id is the unique id for both the start event and the
                // tutorial event.
                await this.analyticEventManager
                    .CreateEventDataCollector("activity_start_requested")
                    .WithUniqueId(settings.EventSessionId)
                    .SendAsync();

                // Tutorial rides send a second event, tutorial_ride_started, after the start
                // event.
                if (settings.Tutorial)
                {
                    await this.analyticEventManager
                        .CreateEventDataCollector("tutorial_ride_started")
                        .WithUniqueId(settings.EventSessionId)
                        .SendAsync();
                }
            }
            catch (Exception e)
            {
                // Any failure above, including a failed send, is logged and swallowed; events
                // already sent stay sent.
                Log.Warn(e, "Send event: activity start requested was failed");
            }
        }

        /// <inheritdoc />
        public async Task SendActivityCompletedAsync(WarmupTraining warmup, bool videoAvailable, ConnectionLimitationStatus status, double powerRation)
        {
            try
            {
                // Warmup completion registers the warmup data with video display, MP limitation
                // status and the power availability ratio passed in.
                this.analyticEventManager
                    .CreateContextDataCollector<ActivityCompletedAnalyticsContextCollector>()
                    .WithWarmUp(warmup)
                    .WithVideoDisplay(videoAvailable)
                    .WithMpLimitation(status)
                    .WithPowerAvailability(powerRation)
                    .Register();

                // Two unique ids are chained: the training session id, then the literal "warmup"
                // marking the phase.
                await this.analyticEventManager
                    .CreateEventDataCollector("activity_completed")
                    .WithUniqueId(warmup.TrainingSessionId.ToString())
                    .WithUniqueId("warmup")
                    .SendAsync();
            }
            catch (Exception e)
            {
                Log.Warn(e, "Send event: activity completed (warmup) was failed");
            }
        }

        /// <inheritdoc />
        public async Task SendActivityCompletedAsync(CooldownTraining cooldown, bool videoAvailable, ConnectionLimitationStatus status, double powerRation)
        {
            try
            {
                this.analyticEventManager
                    .CreateContextDataCollector<ActivityCompletedAnalyticsContextCollector>()
                    .WithCoolDown(cooldown)
                    .WithVideoDisplay(videoAvailable)
                    .WithMpLimitation(status)
                    .WithPowerAvailability(powerRation)
                    .Register();

                // Same shape as the warmup overload, with "cooldown" as the second id.
                await this.analyticEventManager
                    .CreateEventDataCollector("activity_completed")
                    .WithUniqueId(cooldown.TrainingSessionId.ToString())
                    .WithUniqueId("cooldown")
                    .SendAsync();
            }
            catch (Exception e)
            {
                Log.Warn(e, "Send event: activity completed (cooldown) was failed");
            }
        }

        /// <inheritdoc />
        public async Task SendActivityCompletedAsync<TRider>(BaseRouteTraining<TRider> training, bool videoAvailable, double powerRation)
            where TRider : BaseRouteRider
        {
            try
            {
                // Unlike the warmup, cooldown and route-data overloads, this one registers no MP
                // limitation status and no drafting. The second unique id is the training's
                // AnalyticTrainingType.
                this.analyticEventManager
                    .CreateContextDataCollector<ActivityCompletedAnalyticsContextCollector>()
                    .WithAnalyticData(training)
                    .WithVideoDisplay(videoAvailable)
                    .WithPowerAvailability(powerRation)
                    .Register();

                await this.analyticEventManager
                    .CreateEventDataCollector("activity_completed")
                    .WithUniqueId(training.TrainingSessionId.ToString())
                    .WithUniqueId(training.AnalyticTrainingType.ToString())
                    .SendAsync();
            }
            catch (Exception e)
            {
                Log.Warn(e, "Send event: activity completed (workout) was failed");
            }
        }

        /// <inheritdoc />
        public async Task SendActivityCompletedAsync(IRouteActivityAnalyticsData analyticsData)
        {
            try
            {
                // The fullest variant: it adds drafting and whether the training's distance
                // changed (sent as pin teleport use), and it computes power availability from the
                // analytics data instead of taking it as an argument.
                this.analyticEventManager
                    .CreateContextDataCollector<ActivityCompletedAnalyticsContextCollector>()
                    .WithAnalyticData(analyticsData.Training)
                    .WithVideoDisplay(analyticsData.VideoAvailable)
                    .WithMpLimitation(analyticsData.ConnectionLimitation)
                    .WithDrafting(analyticsData.DraftingEnabled)
                    .WithPinTeleportUsed(analyticsData.Training.DistanceChanged)
                    .WithPowerAvailability(analyticsData.GetPowerAvailableRatio())
                    .Register();

                await this.analyticEventManager
                    .CreateEventDataCollector("activity_completed")
                    .WithUniqueId(analyticsData.Training.TrainingSessionId.ToString())
                    .WithUniqueId(analyticsData.Training.AnalyticTrainingType.ToString())
                    .SendAsync();

                // Tutorial rides also send tutorial_ride_completed, with the same two ids as the
                // completion event.
                if (analyticsData.TutorialMode)
                {
                    await this.analyticEventManager
                        .CreateEventDataCollector("tutorial_ride_completed")
                        .WithUniqueId(analyticsData.Training.TrainingSessionId.ToString())
                        .WithUniqueId(analyticsData.Training.AnalyticTrainingType.ToString())
                        .SendAsync();
                }
            }
            catch (Exception e)
            {
                Log.Warn(e, "Send event: activity completed (route training) was failed");
            }
        }

        /// <inheritdoc />
        public async Task SendActivityCompletedAsync()
        {
            try
            {
                // Sends a bare activity_completed with no context registration of its own and no
                // unique id.
                await this.analyticEventManager
                    .CreateEventDataCollector("activity_completed")
                    .SendAsync();
            }
            catch (Exception e)
            {
                Log.Warn(e, "Send event: activity completed was failed");
            }
        }
    }
}
