using System;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Sydenor.Backend.Training.Riders;
using PeldaRia.Logging;
using PeldaRia.Utils.Threading;
using Sydenor.Backend.Training;

namespace Sydenor.Backend.Training.Simulation
{
    /// <summary>
    /// Computes and maintains the estimated time until the rider reaches the route's finish line.
    /// Owned by <see cref="RouteTraining"/> and polled repeatedly.
    ///
    /// The simulation runs on background threads through <see cref="RoutePassSimulation"/>. This class prepares a
    /// simulation from the route components of the already-running training, subscribes to route distance changes
    /// (which drop the cached estimate), and re-simulates from the rider's current position and speed. The poll only
    /// reads a cached value and triggers a recomputation once every <see cref="RecomputeIntervalSeconds"/> seconds of
    /// rider moving time.
    /// </summary>
    public class RouteEtaEstimator : IDisposable
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger(typeof(RouteEtaEstimator));

        /// <summary>Moving time (in seconds) between simulation recomputations.</summary>
        private const double RecomputeIntervalSeconds = 10;

        /// <summary>Average pedalling power below this value is treated as coasting.</summary>
        private const double MinPedalingPower = 10.0;

        /// <summary>
        /// Reality-level changes smaller than this are treated as equal, so float noise in the
        /// training value does not trigger a simulation rebuild.
        /// </summary>
        private const double RealityLevelEpsilon = 0.001;

        /// <summary>Minimum number of valid pedalling samples over the simulation window.</summary>
        private const int MinPedalingSampleCount = 15;

        /// <summary>Number of most recent power samples considered.</summary>
        private const int PowerWindowSampleCount = 300;

        /// <summary>
        /// Below this speed in m/s the rider counts as stopped, so the smooth countdown is paused
        /// rather than ticking down while parked.
        /// </summary>
        private const double MinMovingSpeed = 0.1;

        /// <summary>
        /// Longest countdown (23:59:59); anything past it saturates there.
        /// </summary>
        private const double MaxDisplayedEtaSeconds = 3600 * 24 - 1;
        private RoutePassSimulation simulation;
        private bool preparing;
        private bool preparationFailed;
        private double lastPreparedRealityLevel = double.NaN;
        private bool computing;
        private CancellationTokenSource computeCts;

        // Cached results, all produced by the background computation path.
        private float lastEtaSeconds = float.NaN;
        private double lastEtaDistance;
        /// <summary>
        /// Starting at MinValue makes the throttle check pass on the first poll, since any moving
        /// time minus MinValue is far above the interval.
        /// </summary>
        private double lastComputeMovingTime = double.MinValue;

        // Smooth countdown: elapsed rider moving time since the last computation.
        private double countdownElapsed;
        private double lastPollMovingTime;
        private bool polled;

        public RouteEtaEstimator(RouteTraining training)
        {
            Training = training;
            Training.MainRider.RouteDistanceModifiedAction += OnRouteDistanceModified;
            SeedInitialEstimate();
        }

        /// <summary>The training this estimator belongs to.</summary>
        public RouteTraining Training { get; }

        public void Dispose()
        {
            var rider = Training.MainRider;
            if (rider != null)
            {
                rider.RouteDistanceModifiedAction -= OnRouteDistanceModified;
            }

            computeCts?.Cancel();
            computeCts?.Dispose();
            computeCts = null;
        }

        /// <summary>
        /// The remaining time until the finish line, or <c>null</c> when it cannot be estimated.
        /// Never starts a simulation per call; throttles recomputation on rider moving time.
        /// </summary>
        public TimeSpan? GetRemainingTime()
        {
            var rider = Training.MainRider;
            if (rider == null || rider.IsAtFinish)
            {
                return null;
            }

            // A multi-lap route has no single finish line the simulation can reach.
            if (Training.LapCount > 1)
            {
                return null;
            }

            RebuildSimulationIfRealityLevelChanged();

            // First call fires the background preparation task; the estimate shows up once it completes.
            StartPreparationIfNeeded();

            double movingTime = Training.MovingTime;
            double distance = rider.RouteDistance;

            // Backward seek (or lap/route switch): the cached estimate no longer applies.
            if (!float.IsNaN(lastEtaSeconds) && distance < lastEtaDistance - 1.0)
            {
                InvalidateEstimate();
            }

            // Smooth countdown between computations: only while actually riding, ignoring negative time deltas.
            if (polled && rider.Speed >= MinMovingSpeed)
            {
                // Negative deltas are clamped to zero, so a moving-time reset never adds time back
                // to the countdown.
                countdownElapsed += Math.Max(movingTime - lastPollMovingTime, 0.0);
            }
            lastPollMovingTime = movingTime;
            polled = true;

            // The computing flag allows only one background run at a time. Polls made while a run
            // is in flight keep showing the cached value.
            if (simulation != null && !computing && movingTime - lastComputeMovingTime >= RecomputeIntervalSeconds)
            {
                double basePower = SelectBasePower();
                // With too little pedalling data no recompute starts, and lastComputeMovingTime is
                // left as it is, so the next poll tries again straight away.
                if (!double.IsNaN(basePower))
                {
                    StartRecompute((float)basePower, distance, rider.Speed, movingTime);
                }
            }

            if (float.IsNaN(lastEtaSeconds))
            {
                return null;
            }

            // The countdown subtracts moving time elapsed since the last result. For example, 600
            // s cached with 4 s elapsed shows 596 s. The value is clamped to 0..23:59:59.
            return TimeSpan.FromSeconds(Math.Clamp(lastEtaSeconds - countdownElapsed, 0, MaxDisplayedEtaSeconds));
        }

        /// <summary>
        /// Seeds the countdown from the route's estimated time when the rider is still near the start.
        /// Good enough until the first simulation result arrives.
        /// </summary>
        private void SeedInitialEstimate()
        {
            // A route estimate is only used as a seed within the first 100 m. Further along, the
            // full-route figure would overstate the time left.
            var estimated = Training.RouteData?.RouteOverview?.EstimatedTime ?? TimeSpan.Zero;
            var distance = Training.MainRider.RouteDistance;
            if (estimated <= TimeSpan.Zero || distance > 100)
            {
                return;
            }
            lastEtaSeconds = (float)estimated.TotalSeconds;
            lastEtaDistance = distance;
        }

        /// <summary>
        /// The base power to simulate with: the average over the valid pedalling power samples among the last
        /// <see cref="PowerWindowSampleCount"/> samples, ignoring invalid (NaN) and low-pedalling (&lt;10 W) samples.
        /// <c>NaN</c> when pedalling data is unavailable or fewer than <see cref="MinPedalingSampleCount"/> valid
        /// samples are found.
        /// </summary>
        private double SelectBasePower()
        {
            var samples = Training.MainRider?.PowerBuffer?.Samples;
            if (samples == null)
            {
                return double.NaN;
            }

            int count = 0;
            double sum = 0;
            // The loop walks backwards from the newest sample and stops after 300 positions,
            // counting skipped samples too. With 300 samples of which 20 are below 10 W, the
            // average covers 280 samples.
            for (int i = samples.Count - 1; i >= 0 && samples.Count - i <= PowerWindowSampleCount; i--)
            {
                double sample = samples[i];
                if (double.IsNaN(sample) || sample < MinPedalingPower)
                {
                    continue;
                }
                sum += sample;
                count++;
            }

            if (count < MinPedalingSampleCount)
            {
                return double.NaN;
            }

            return sum / count;
        }

        private void StartRecompute(float basePower, double routeDistance, double speed, double movingTime)
        {
            computing = true;
            // The previous source is only disposed here, not cancelled. Its run has already
            // finished, because this is only reached while computing is false.
            computeCts?.Dispose();
            computeCts = new CancellationTokenSource();
            Recompute(basePower, routeDistance, speed, movingTime, computeCts.Token).AsyncCall(null, null);
        }

        private async Task Recompute(float basePower, double routeDistance, double speed, double movingTime, CancellationToken ct)
        {
            try
            {
                var etaSeconds = await simulation.SimulateRemainingTime(basePower, routeDistance, speed, ct);
                // A result from a run cancelled by invalidation or disposal is dropped, so it
                // cannot overwrite the reset estimate.
                if (ct.IsCancellationRequested)
                {
                    return;
                }

                lastEtaSeconds = etaSeconds;
                lastEtaDistance = routeDistance;
                lastComputeMovingTime = movingTime;
                // Rebase the smooth countdown on the fresh estimate.
                countdownElapsed = 0;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Remaining ride time estimation failed");
                // On a cancelled failure the state is left to whoever cancelled it. Otherwise the
                // estimate is cleared and the throttle restarts from this moving time.
                if (!ct.IsCancellationRequested)
                {
                    // No estimate shown; retry after the normal throttle.
                    lastEtaSeconds = float.NaN;
                    lastComputeMovingTime = movingTime;
                }
            }
            finally
            {
                computing = false;
            }
        }

        /// <summary>
        /// Rebuilds the simulation when the course reality level changed since preparation: its route snapshot embeds
        /// the slope multiplier, so the cached simulation would otherwise keep simulating the old amount of climbing.
        /// </summary>
        private void RebuildSimulationIfRealityLevelChanged()
        {
            // NaN means nothing is prepared yet, or a rebuild is already pending, so there is
            // nothing to compare against.
            if (double.IsNaN(lastPreparedRealityLevel) ||
                Math.Abs(Training.RealityLevel - lastPreparedRealityLevel) < RealityLevelEpsilon)
            {
                return;
            }
            simulation = null;
            preparationFailed = false;
            // Resetting to NaN stops this check from firing again before the new preparation
            // records its level.
            lastPreparedRealityLevel = double.NaN;
            InvalidateEstimate();
        }

        private void StartPreparationIfNeeded()
        {
            if (preparing || preparationFailed || simulation != null)
            {
                return;
            }
            preparing = true;
            Prepare().AsyncCall(null, null);
        }

        private async Task Prepare()
        {
            // The level is read before the await, so the recorded value matches what the
            // simulation was actually built with. A later change is then detected on the next
            // poll.
            var realityLevel = Training.RealityLevel;
            try
            {
                var preparedSimulation = await RoutePassSimulation.PrepareFromTraining(Training);
                // The level is recorded even when preparation fails. This lets a later
                // reality-level change clear preparationFailed and retry.
                lastPreparedRealityLevel = realityLevel;
                if (preparedSimulation != null)
                {
                    simulation = preparedSimulation;
                    // Allow the first computation without waiting out the throttle interval.
                    lastComputeMovingTime = double.MinValue;
                }
                else
                {
                    // A failure is permanent until the reality level changes, so a failing route
                    // is not re-prepared on every poll.
                    preparationFailed = true;
                }
            }
            finally
            {
                preparing = false;
            }
        }

        /// <summary>
        /// The rider's route distance was modified: drop the cached estimate.
        /// </summary>
        private void OnRouteDistanceModified(RouteDistanceModifiedData data)
        {
            InvalidateEstimate();
        }

        /// <summary>
        /// Drops cached results and stops any running background computation; the next poll recomputes with
        /// the rider's current snapshot (which also handles seeks and lap switches).
        /// </summary>
        private void InvalidateEstimate()
        {
            // The token is only cancelled, not disposed, because the running Recompute may still
            // be checking it. StartRecompute or Dispose frees it later.
            computeCts?.Cancel();
            lastEtaSeconds = float.NaN;
            lastComputeMovingTime = double.MinValue;
            countdownElapsed = 0;
        }
    }
}
