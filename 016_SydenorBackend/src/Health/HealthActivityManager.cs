/*
 * Forwards a finished workout to the device health store, but only after a chain of gates:
 * integration available on the platform, the local setting switched on, a duration of at least
 * thirty seconds, a positive energy value, and finally the user's permission queried from the
 * adapter. A failed gate returns quietly or with a debug log. An exception from the permission
 * query or the save is logged as a warning instead of being thrown. The second overload maps a
 * training activity onto the first and leaves the indoor flag at its default of true.
 */
namespace Sydenor.Backend.Health
{
    using System;
    using System.Threading.Tasks;
    using JetBrains.Annotations;
    using NLog;
    using global::PeldaRia.Logging;
    using Sydenor.Backend.Activity.Model;
    using Sydenor.Backend.User;
    using Log = NLog.ILogger;

    [UsedImplicitly]
    public class HealthActivityManager : IHealthActivityManager
    {
        private static readonly Log Log = SydenorLogger.GetLogger();
        /// <summary>
        /// Compared with a strict less-than, so an activity of exactly 30 seconds is saved while
        /// one of 29 seconds is dropped.
        /// </summary>
        private static readonly TimeSpan HealthActivityMinimumDuration = TimeSpan.FromSeconds(30);
        
        private readonly IHealthAdapter healthAdapter;
        private readonly IUserSettingsManager userSettingsManager;

        public HealthActivityManager(IUserSettingsManager userSettingsManager, IHealthAdapter healthAdapter)
        {
            this.userSettingsManager = userSettingsManager ?? throw new ArgumentNullException(nameof(userSettingsManager));
            this.healthAdapter = healthAdapter ?? throw new ArgumentNullException(nameof(healthAdapter));
        }

        public async Task SaveHealthActivityAsync(
            DateTime startTime,
            TimeSpan activityTime,
            double energyBurned,
            double distanceInMeters = 0,
            bool isIndoor = true)
        {
            // This check runs before the debug log, so platforms without the integration produce
            // no output at all.
            if (!healthAdapter.IsHealthIntegrationAvailable)
            {
                return;
            }

            Log.Debug(
                "Try to save health activity [StartTime: {StartTime}, EndTime: {ActivityTime}, EnergyBurned: {EnergyBurned}kcal, Distance: {Distance}m]",
                startTime,
                activityTime,
                energyBurned,
                distanceInMeters);

            // Check if health integration is not enabled locally
            if (!userSettingsManager.GetLocalSettings().AppleHealthIntegrationEnabled)
            {
                return;
            }

            if (activityTime < HealthActivityMinimumDuration)
            {
                Log.Debug(
                    "Minimal interval is not reached, activity will not be imported to Health integration [StartTime: {StartTime}, EndTime: {EndTime}, Interval: {Interval}]",
                    startTime,
                    activityTime,
                    HealthActivityMinimumDuration);
                return;
            }

            // The NaN test is needed because NaN <= 0 is false, so without it a NaN value would
            // reach the adapter; positive infinity still passes.
            if (energyBurned <= 0 || double.IsNaN(energyBurned))
            {
                Log.Debug(
                    "Calories burned is not valid, activity will not be imported to Health integration [energyBurned: {EnergyBurned}kcal]",
                    energyBurned);
                return;
            }

            try
            {
                // The permission query is awaited inside the try, so a failure while asking is
                // logged the same way as a failed save.
                if (await healthAdapter.IsHealthIntegrationEnabledByUserAsync())
                {
                    Log.Debug("Health intergration is enabled, try to save health activity.");
                    // The end time is derived here: a start of 10:00:00 with 45 minutes of
                    // activity is sent as 10:00:00 to 10:45:00, and both keep the DateTimeKind of
                    // startTime.
                    await healthAdapter.SaveHealthActivityAsync(
                        startTime,
                        startTime.Add(activityTime),
                        energyBurned,
                        distanceInMeters,
                        isIndoor);
                    Log.Info(
                        "Health activity was saved [StartTime: {StartTime}, ActivityTime: {ActivityTime}, Calories: {Calories}, Distance: {Distance}m, IsIndoor: {IsIndoor}]",
                        startTime,
                        activityTime,
                        energyBurned,
                        distanceInMeters,
                        isIndoor);
                }
                else
                {
                    Log.Debug("Health integration is not enabled");
                }
            }
            catch (Exception exception)
            {
                // Swallowing the exception keeps a failed permission query or save from faulting
                // the returned task.
                Log.Warn(
                    exception,
                    "Health activity save fail, cause: {Message}",
                    exception.Message);
            }
        }

        /// <summary>
        /// Duration comes from MovingTimeInSeconds through TimeSpan.FromSeconds, so 90 becomes 1:30
        /// and is then held against the 30-second minimum; distance comes from
        /// ElapsedDistanceInMeters.
        /// </summary>
        public Task SaveHealthActivityAsync(ITrainingActivity trainingActivity)
        {
            // This catch only sees exceptions thrown while reading trainingActivity's properties,
            // for example when it is null; failures inside the async overload reach the caller
            // through the returned task instead.
            try
            {
                return SaveHealthActivityAsync(
                    trainingActivity.StartTimeUtc,
                    TimeSpan.FromSeconds(trainingActivity.MovingTimeInSeconds),
                    trainingActivity.BurnedKCal,
                    trainingActivity.ElapsedDistanceInMeters);
            }
            catch (Exception exception)
            {
                // This could happen in cases when there was no actvity loaded to UI
                // and we try to save something into HK.
                Log.Warn(
                    exception,
                    "Health activity save fail, cause: {Message}",
                    exception.Message);
                // A completed task lets callers await the result in the same way even when nothing
                // was attempted.
                return Task.CompletedTask;
            }
        }
    }
}
