/*
 * Responds to each countdown tick only when the bike's resistance controller supports target slope
 * mode. The first such tick fixes the warm-up slope, the route start slope and the total
 * countdown. Later ticks are throttled to one update per 0.25 countdown seconds. Each applied tick
 * sends the slope that GetSlope computes, together with the main rider's drafting factor and force
 * reduction coefficient.
 */
using System;
using Sydenor.Backend.Training;
using PeldaRia.Logging;
using PeldaRia.Maths;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Training.Riders;
using NLog;

namespace Sydenor.Backend.Training.OrchestratedTraining.Controllers
{
    /// <summary>
    /// Smoothly transitions resistance slope from warm-up slope to the route start slope.
    /// </summary>
    public class WarmUpSlopeTransitionOrchestratedController : IOrchestratedController, IDisposable
    {
        /// <summary>
        /// Measured in countdown seconds, not wall-clock time.
        /// </summary>
        private const double MinSecondsBetweenResistanceUpdates = 0.25;
        
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        private readonly RouteTrainingOrchestratedController trainingController;
        private readonly DeviceSetManager deviceSetManager;
        private readonly IOrchestratedCountdownUpdater countdownUpdater;

        /// <summary>
        /// Null until the first supported tick; the remaining time at that tick becomes the total
        /// for the whole transition.
        /// </summary>
        private double? totalCountdownSeconds;
        private double warmUpSlope;
        private double routeStartSlope;
        private double? lastAppliedRemainingSeconds;

        public WarmUpSlopeTransitionOrchestratedController(RouteTrainingOrchestratedController trainingController,
            DeviceSetManager deviceSetManager, IOrchestratedCountdownUpdater countdownUpdater)
        {
            this.trainingController = trainingController ?? throw new ArgumentNullException(nameof(trainingController));
            this.deviceSetManager = deviceSetManager ?? throw new ArgumentNullException(nameof(deviceSetManager));
            this.countdownUpdater = countdownUpdater ?? throw new ArgumentNullException(nameof(countdownUpdater));

            this.countdownUpdater.CountdownUpdated += OnCountdownUpdated;
        }

        private void OnCountdownUpdated(float remainingCountdownSeconds)
        {
            var resistanceController = deviceSetManager.BikeDeviceSet?.ResistanceController;

            if (resistanceController == null || !resistanceController.SupportTargetSlopeMode)
                return;
            
            // Initialization waits for a supported controller, so a controller that becomes
            // available mid-countdown starts the transition with the time left at that moment.
            if (!totalCountdownSeconds.HasValue)
                InitializeTransition(remainingCountdownSeconds);
            
            if(!ShouldApply(remainingCountdownSeconds))
                return;
            // Recorded before sending, and the spacing is measured from this value.
            lastAppliedRemainingSeconds = remainingCountdownSeconds;
            
            var currentSlope = GetSlope(remainingCountdownSeconds, totalCountdownSeconds.Value,
                warmUpSlope, routeStartSlope);

            var riderPhysicalModel = trainingController.RouteTraining.MainRider;
            
            // Missing drafting or reality data fall back to 0 drafting and an unreduced
            // coefficient of 1.
            var draftingFactor = riderPhysicalModel.DraftingController?.FactorForResistanceControl ?? 0f;
            var realityForceReduceCoefficient = riderPhysicalModel.RideReality?.ForceReductionCoefficient ?? 1f;
            
            resistanceController.SetTargetSlope(riderPhysicalModel.PhysicalModel, currentSlope,
                draftingFactor, realityForceReduceCoefficient);
        }

        /// <remarks>
        /// EMA smoothing is not implemented since I don't know what resulting slope changes might damage the bike,
        /// and it's only present if we don't have a specified warm-up slope anyway.
        /// </remarks>
        private bool ShouldApply(double remainingCountdownSeconds)
        {
            // If we haven't applied the slope yet, we can apply it now
            if (!lastAppliedRemainingSeconds.HasValue)
                return true;
            
            // Skipping updates that are too close to each other to not block the bluetooth communication too much
            var timeDelta = lastAppliedRemainingSeconds.Value - remainingCountdownSeconds;
            // Example: last applied at 9.8 and now 9.6 gives 0.2, so it is skipped; 9.5 gives 0.3,
            // so it is applied. A remaining time that rises gives a negative delta and is skipped.
            return timeDelta >= MinSecondsBetweenResistanceUpdates;
        }
        
        private void InitializeTransition(float countdownSeconds)
        {
            warmUpSlope = trainingController.WarmUpTraining.TargetValue;
            // Both slopes are read once, at the start of the transition, and are not refreshed
            // during the countdown.
            routeStartSlope = trainingController.RouteTraining.GetTerrainSlope();
            totalCountdownSeconds = countdownSeconds;
            
            Log.Info(
                "Warm-up to route slope transition started [WarmUpSlope: {WarmUpSlope}, RouteStartSlope: {RouteStartSlope}, CountdownSeconds: {CountdownSeconds}]",
                warmUpSlope, routeStartSlope, countdownSeconds);
        }
        
        /// <summary>
        /// Passes Lerp the point (total, warm-up slope), the point (0, route start slope) and the
        /// clamped remaining time. Example: with a total of 10, a remaining time of 12 is clamped
        /// to 10 and -1 is clamped to 0.
        /// </summary>
        public static double GetSlope(double remainingCountdownSeconds,
            double totalCountdownSeconds, double warmUpSlope, double routeStartSlope)
        {
            // A zero or negative total gives the route slope directly, which avoids a zero-width
            // range.
            if (totalCountdownSeconds <= 0)
                return routeStartSlope;

            var elapsed = VTMath.Clamp(remainingCountdownSeconds, 0, totalCountdownSeconds);

            return VTMath.Lerp(
                totalCountdownSeconds,
                warmUpSlope,
                0,
                routeStartSlope,
                elapsed
            );
        }

        public void Dispose()
        {
            // Without this, the countdown updater would keep a reference to this controller and
            // keep calling it.
            countdownUpdater.CountdownUpdated -= OnCountdownUpdated;
        }
    }
}
