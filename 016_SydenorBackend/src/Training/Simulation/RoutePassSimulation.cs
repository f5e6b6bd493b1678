/*
 * Builds a route model (rider behaviour, rider physics, a route max-speed source and three slope
 * lists) and runs fixed-step rider simulations over it on a background thread. The model is filled
 * by one of two factories: Prepare fetches route detail, AR data, user and bike through IoC
 * services, while PrepareFromTraining reuses a running training's route, rider and max-speed
 * object and scales uphill slopes by the reality level. Three public runs share the model: a full
 * pass, the remaining time from a given position, and the average drafting saving. Each run takes
 * runLock, so only one uses the model at a time, and each returns a sentinel (zeros or NaN) when
 * cancelled or after 1,500,000 steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using JetBrains.Annotations;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.AR;
using Sydenor.Backend.AR.Avatar;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Physics;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Route;
using Sydenor.Backend.Training.Sample;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using PeldaRia.AR;
using NLog;
using PeldaRia.GeoMaths;
using PeldaRia.Logging;
using PeldaRia.Video;
using UnityEngine;

namespace Sydenor.Backend.Training.Simulation
{
    /// <summary>
    /// Performs a simulation over the entire route with the rider behavior.
    /// </summary>
    public class RoutePassSimulation
    {
        private NLog.ILogger log = SydenorLogger.GetLogger(typeof(RoutePassSimulation));
        /// <summary>
        /// Single-slot lock that serialises the three public simulation entry points; each waits on
        /// it with the caller's token and releases it in a finally block.
        /// </summary>
        private readonly SemaphoreSlim runLock = new SemaphoreSlim(1, 1);
        
        private readonly int routeId;
        private RiderBehavior riderBehavior;
        private RouteDetail routeDetail;
        private double routeDistance;
        private ARRoute arRoute;
        private RiderPhysics riderPhysics;
        private IRouteMaxSpeed brakingController;
        /// <summary>
        /// Slope lists indexed by whole metres of distance, as GetExactSlopeFor reads them; the
        /// behind and ahead lists are the trailing and leading averages built by ExtractSlopes.
        /// </summary>
        private List<float> slopes;
        private List<float> slopesBehind;
        private List<float> slopesAhead;

        /// <summary>
        /// Stores only the route id; every other field is filled by PrepareData or
        /// PrepareDataFromTraining, so usable instances come only from the two static factories.
        /// </summary>
        private RoutePassSimulation(int routeId)
        {
            this.routeId = routeId;
        }

        /// <summary>
        /// Returns null both on cancellation (not logged) and on any other failure (logged with the
        /// route id), so callers only see success or null.
        /// </summary>
        public static async Task<RoutePassSimulation> Prepare(int routeId, CancellationToken ct)
        {
            try
            {
                var startTimeStamp = DateTime.UtcNow;
                var simulation = new RoutePassSimulation(routeId);
                await simulation.PrepareData(ct);
                SydenorLogger.GetLogger().Info("Simulation preparation of route {RouteId} done in {Duration} ms",
                    routeId, (int)(DateTime.UtcNow - startTimeStamp).TotalMilliseconds);
                return simulation;
            }
            catch (OperationCanceledException)
            {
                return null;
            }
            catch (Exception ex)
            {
                SydenorLogger.GetLogger().Error(ex, "Simulation preparation of route {RouteId} failed with exception",
                    routeId);
                return null;
            }
        }

        /// <summary>
        /// Prepares a simulation for an ongoing training, reusing the training's already-built components (no download).
        /// Returns <c>null</c> for multi-lap trainings or when the preparation fails.
        /// </summary>
        [CanBeNull]
        public static async Task<RoutePassSimulation> PrepareFromTraining(RouteTraining training)
        {
            // The model covers a single pass of training.Route.Length, so multi-lap trainings get
            // a logged error and null instead of a simulation.
            if (training.LapCount > 1)
            {
                SydenorLogger.GetLogger().Error("Simulation preparation from training of route {RouteId} is not supported for multi-lap trainings", training.RouteId);
                return null;
            }

            try
            {
                // Takes no cancellation token; any exception thrown while copying data from the
                // training is logged and turned into null.
                var simulation = new RoutePassSimulation(training.RouteId);
                await simulation.PrepareDataFromTraining(training);
                return simulation;
            }
            catch (Exception ex)
            {
                SydenorLogger.GetLogger().Error(ex, "Simulation preparation from training of route {RouteId} failed with exception",
                    training.RouteId);
                return null;
            }
        }

        /// <summary>
        /// Method to simulate the entire route with the current state of the simulation.
        /// </summary>
        public async Task<(float PassingTime, float AverageSpeed)> SimulatePass(float wkg, CancellationToken ct)
        {
            try
            {
                // The wait sits outside the try/finally so a cancelled wait returns without
                // releasing a lock it never acquired.
                await runLock.WaitAsync(ct);
            }
            catch (OperationCanceledException)
            {
                return (0f, 0f);
            }

            try
            {
                return await SimulatePassInternal(wkg, ct);
            }
            finally
            {
                runLock.Release();
            }
        }

        private async Task<(float PassingTime, float AverageSpeed)> SimulatePassInternal(float wkg, CancellationToken ct)
        {
            // Continues on a background thread, so the whole stepping loop below runs off the
            // caller's thread.
            await Awaitable.BackgroundThreadAsync();

            // Converts watts per kilogram to watts; for example 3 W/kg for a 70 kg rider gives 210
            // W.
            var basePower = riderPhysics.RiderWeight * wkg;

            var simulation = new RiderBehaviorSimulation(this.riderBehavior, basePower, this.riderPhysics, brakingController,
                this.slopes, this.slopesBehind, this.slopesAhead, this.routeDistance);

            var i = 0;

            // time in seconds
            var duration = 0f;

            var speedList = new ActivityValuesBuffer(0, null);
            var apparentPowerList = new ActivityValuesBuffer(0, null);
            var distanceList = new ActivityValuesBuffer(0, null);
            
            // insert the first values to have a proper 0 time value
            speedList.Add(0);
            // These leading zeros are part of the buffers, so the average speed returned below
            // includes a 0 speed sample at time zero.
            apparentPowerList.Add(0);
            distanceList.Add(0);

            while (!simulation.IsFinished)
            {
                i++;
                // Duration is the step count times DeltaT, so the passing time is always a
                // multiple of one step.
                duration += RiderBehaviorSimulation.DeltaT;
                simulation.Step(RiderBehaviorSimulation.DeltaT);

                // speedList/apparentPowerList/distanceList only need ~1Hz precision, so insert every 5th point (each simulation step is DeltaT = 200ms)
                if (i % 5 == 0)
                {
                    speedList.Add(simulation.CurrentSpeed);
                    apparentPowerList.Add(simulation.ApparentPower);
                    distanceList.Add(simulation.CurrentDistance);
                }

                // Cancellation is checked after every step and yields the (0, 0) sentinel.
                if (ct.IsCancellationRequested)
                {
                    return (0f, 0f);
                }

                // Step cap: at the 200 ms per step noted above, 1,500,000 steps is 300,000
                // simulated seconds, about 83 hours.
                if (i > 1500000)
                {
                    log.Error("Simulation of route {RouteId} seems to be stuck in an infinite loop, aborting.", routeId);
                    return (0f, 0f);
                }
            }

            // Average speed comes from the roughly 1 Hz samples, including the leading zero;
            // passing time is the accumulated duration in seconds.
            return (duration, (float)speedList.Average);
        }
        
        /// <summary>
        /// Method to simulate the remaining part of the route with the current state of the simulation.
        /// </summary>
        public async Task<float> SimulateRemainingTime(float basePowerWatts, double startDistance, double startSpeed, CancellationToken ct)
        {
            try
            {
                await runLock.WaitAsync(ct);
            }
            catch (OperationCanceledException)
            {
                // Cancelled while waiting for the lock yields NaN, which
                // RouteEtaEstimator.Recompute ignores because its own token is then cancelled too.
                return float.NaN;
            }

            try
            {
                return await SimulateRemainingTimeInternal(basePowerWatts, startDistance, startSpeed, ct);
            }
            finally
            {
                runLock.Release();
            }
        }

        private async Task<float> SimulateRemainingTimeInternal(float basePowerWatts, double startDistance, double startSpeed, CancellationToken ct)
        {
            await Awaitable.BackgroundThreadAsync();

            // already crossing the line: nothing to simulate
            if (startDistance >= routeDistance)
            {
                return 0f;
            }

            var i = 0;

            // time in seconds
            var duration = 0f;

            var simulation = new RiderBehaviorSimulation(riderBehavior, basePowerWatts, riderPhysics, brakingController,
                this.slopes, this.slopesBehind, this.slopesAhead, this.routeDistance);
            // Places the fresh simulation at the rider's current distance and speed, so duration
            // counts only the rest; for example starting at 15,000 m of a 20,000 m route simulates
            // the last 5,000 m.
            simulation.TeleportTo(startDistance, startSpeed);

            // Unlike SimulatePass, no sample buffers are kept; only the elapsed time matters here.
            while (!simulation.IsFinished)
            {
                i++;
                duration += RiderBehaviorSimulation.DeltaT;
                simulation.Step(RiderBehaviorSimulation.DeltaT);

                if (ct.IsCancellationRequested)
                {
                    return float.NaN;
                }

                if (i > 1500000)
                {
                    log.Error("Remaining time simulation of route {RouteId} seems to be stuck in an infinite loop, aborting.", routeId);
                    // When the token is not cancelled, RouteEtaEstimator.Recompute stores this
                    // NaN, so no estimate is shown and a retry waits for its normal throttle
                    // interval.
                    return float.NaN;
                }
            }

            return duration;
        }

        private async Task PrepareData(CancellationToken ct)
        {
            // Services are resolved from IoC on the calling thread, before the switch to the
            // background thread below.
            var userManager = IoC.Get<IUserProfileManager>();
            var avatarInfoManager = IoC.Get<IAvatarInfoManager>();
            var assetInstanceManager = IoC.Get<IAssetInstanceManager>();
            var routeManager = IoC.Get<IRouteManager>();
            var arManager = IoC.Get<ARManager>();
            var featureFlagManager = IoC.Get<IFeatureFlagManager>();

            // import must be launched in the background thread
            await Awaitable.BackgroundThreadAsync();

            var riderBehaviorData = featureFlagManager.GetJson<RiderBehaviorData>(FeatureFlag.PacingPacePartnerBehavior);
            // Behaviour parameters come from a feature-flag JSON, falling back to
            // RiderBehaviorData.Default when that yields null.
            riderBehavior = new RiderBehavior(riderBehaviorData ?? RiderBehaviorData.Default);

            routeDetail = await routeManager.GetRouteDetailAsync(routeId, false, ct);
            // Each fetch is followed by a cancellation check and a null check; cancellation
            // surfaces as OperationCanceledException, which Prepare maps to a silent null, while
            // the thrown exceptions are logged there.
            ct.ThrowIfCancellationRequested();
            if (routeDetail == null)
            {
                throw new Exception("Failed to fetch route detail");
            }
            var arDataFilePath = await arManager.GetARFileAsync(routeDetail, false, ct);
            ct.ThrowIfCancellationRequested();
            if (arDataFilePath == null)
            {
                throw new Exception("Failed to fetch AR data file");
            }
            var arData = await arManager.LoadARData(arDataFilePath, ct);
            ct.ThrowIfCancellationRequested();
            if (arData == null)
            {
                throw new Exception("Failed to load AR data");
            }
            arRoute = new ARRoute(arData.Route, arData.Version);
            if (arRoute == null)
            {
                throw new Exception("Failed to create AR route");
            }
            var user = await userManager.GetUserAsync(false, ct);
            ct.ThrowIfCancellationRequested();
            if (user == null)
            {
                throw new Exception("Failed to fetch user");
            }
            var avatarInfo = avatarInfoManager.GetCurrentUserAvatarSetup();
            var bikeProperties = avatarInfo.GetBikePropertiesFromSetup(assetInstanceManager);

            // initialize route data
            routeDistance = routeDetail.RouteOverview.DistanceMeters;

            // Physics use the user's weight and the bike properties of the current avatar setup.
            riderPhysics = new RiderPhysics(user.Weight, bikeProperties);

            // Video points become (distance, time) pairs at 29.97 frames per second; together with
            // the AR trajectory curvatures they feed the BrakingController used as the route
            // max-speed source.
            var videoPointSync = new VideoPointsSync(routeDetail.VideoPoints.Select(x => new VideoPoint { Distance = (float)x.Distance, Time = (float)x.VideoTime }), 29.97f);
            brakingController = new BrakingController(arRoute.TrajectoryCurvatures, videoPointSync);

            (slopes, slopesBehind, slopesAhead) = ExtractSlopes(RouteUtils.TrajectoryForRoute(routeDetail), riderBehavior);
        }

        private async Task PrepareDataFromTraining(RouteTraining training)
        {
            var featureFlagManager = IoC.Get<IFeatureFlagManager>();

            var rider = training.MainRider;
            // Rider, reality level and max-speed object are read before the background hop.
            // Positive slopes are scaled by this level below: at level 0.5 a slope of 0.06 becomes
            // 0.03, while -0.04 stays -0.04.
            var realityLevel = training.RealityLevel;
            var routeMaxSpeed = rider.RouteMaxSpeed;

            await Awaitable.BackgroundThreadAsync();

            var riderBehaviorData = featureFlagManager.GetJson<RiderBehaviorData>(FeatureFlag.PacingPacePartnerBehavior);
            riderBehavior = new RiderBehavior(riderBehaviorData ?? RiderBehaviorData.Default);

            // The route length is the finish distance; SimulateRemainingTime compares its start
            // distance against it.
            routeDistance = training.Route.Length;
            riderPhysics = new RiderPhysics(rider.Weight, rider.BikePhysicalModel);
            // Reuses the rider's own max-speed object instead of building a BrakingController from
            // video points.
            brakingController = routeMaxSpeed;

            // scale the per-distance slope by the course reality level; non-positive values (flat/descent) are not scaled
            (slopes, slopesBehind, slopesAhead) = ExtractSlopes(
                training.Route.SlopeDataByDistance.Select(x => (float)(x > 0 ? x * realityLevel : x)).ToList(),
                riderBehavior);
        }

        /// <summary>
        /// Simulates the entire route and measures how much power drafting behind the given number of pace partners
        /// saves on average. Returns the resulting speed-up factor (<c>1 / (1 - saving)</c>), or <c>NaN</c> when
        /// cancelled or stuck.
        /// </summary>
        public async Task<double> SimulateDraftingSavings(float wkg, int pacePartnerCount, CancellationToken ct)
        {
            try
            {
                // Same lock pattern as the other runs, with NaN as the cancellation result.
                await runLock.WaitAsync(ct);
            }
            catch (OperationCanceledException)
            {
                return double.NaN;
            }

            try
            {
                return await SimulateDraftingSavingsInternal(wkg, pacePartnerCount, ct);
            }
            finally
            {
                runLock.Release();
            }
        }

        private async Task<double> SimulateDraftingSavingsInternal(float wkg, int pacePartnerCount, CancellationToken ct)
        {
            await Awaitable.BackgroundThreadAsync();

            // Computed once per run from the partner count and applied to every step below.
            var draftingFactor = ComputeOptimalDraftingFactor(pacePartnerCount);
            var basePower = riderPhysics.RiderWeight * wkg;

            var simulation = new RiderBehaviorSimulation(riderBehavior, basePower, riderPhysics, brakingController,
                this.slopes, this.slopesBehind, this.slopesAhead, this.routeDistance);

            var i = 0;

            // time-weighted saving percentage and total time in seconds
            var weightedSavings = 0.0;
            var totalTime = 0.0;

            while (!simulation.IsFinished)
            {
                i++;
                simulation.Step(RiderBehaviorSimulation.DeltaT);

                if (ct.IsCancellationRequested)
                {
                    return double.NaN;
                }

                if (i > 1500000)
                {
                    log.Error("DraftingSavings simulation of route {RouteId} stuck, aborting.", routeId);
                    return double.NaN;
                }

                var speed = simulation.CurrentSpeed;
                var slope = GetExactSlopeFor(simulation.CurrentDistance);
                // Opposing force at the step's speed and slope, once with drafting factor 0 (solo)
                // and once with the group factor.
                var soloForce = riderPhysics.GetOpposingForce(speed, slope, 0, 1);
                var draftedForce = riderPhysics.GetOpposingForce(speed, slope, draftingFactor, 1);
                var soloPower = Math.Max(0, soloForce.Total * speed);
                var draftedPower = Math.Max(0, draftedForce.Total * speed);
                // Power is force times speed, floored at 0; solo 200 W against drafted 150 W gives
                // a 25 % saving. Steps where solo power is 0 count as 0 % but still add time.
                var savingPercent = soloPower > 0 ? (soloPower - draftedPower) / soloPower * 100 : 0;
                // Every step adds the same DeltaT, so this time weighting equals a plain mean of
                // the per-step percentages.
                weightedSavings += savingPercent * RiderBehaviorSimulation.DeltaT;
                totalTime += RiderBehaviorSimulation.DeltaT;
            }

            var averageSavingPercent = totalTime > 0 ? weightedSavings / totalTime : 0;
            // Turns the average saving into a speed-up factor: 25 % gives 1 / 0.75 ≈ 1.333; 100 %
            // or more gives positive infinity.
            return averageSavingPercent < 100 ? 1 / (1 - averageSavingPercent / 100) : double.PositiveInfinity;
        }

        private static float ComputeOptimalDraftingFactor(int pacePartnerCount)
        {
            var groupWeights = DraftingModelSettings.Instance.GroupWeights;
            float riderCount = pacePartnerCount;
            // Linear in the partner count and capped at 1; for example weights (0.3, 0.1) with 3
            // partners give 0.3 + 0.1 × 2 = 0.5.
            return Math.Min(1f, groupWeights.Item1 + groupWeights.Item2 * (riderCount - 1f));
        }

        private float GetExactSlopeFor(double distance)
        {
            // Rounds the distance to the nearest metre index and clamps it into range: 1234.6
            // reads index 1235, a negative distance reads index 0, and anything past the end reads
            // the last slope.
            return slopes[Mathf.Clamp((int)Math.Round(distance), 0, slopes.Count - 1)];
        }
        
        /// <summary>
        /// Extracts per-slope values, the values behind them and the values ahead of them, from the provided values.
        ///
        /// <para>
        /// <c>behind</c> and <c>ahead</c> are simple moving averages over at most
        /// <c>SlopeSmoothDistanceBehind</c> / <c>SlopeSmoothDistanceAhead</c> samples (running sum, edges over the values
        /// available so far).
        /// </para>
        /// </summary>
        public static (List<float> slopes, List<float> slopesBehind, List<float> slopesAhead) ExtractSlopes(
            Trajectory trajectory, RiderBehavior riderBehavior)
        {
            // Converts the trajectory's per-distance slope data to floats and delegates to the
            // list overload.
            return ExtractSlopes(trajectory.SlopeDataByDistance.Select(x => (float)x).ToList(), riderBehavior);
        }

        public static (List<float> slopes, List<float> slopesBehind, List<float> slopesAhead) ExtractSlopes(
            List<float> slopes, RiderBehavior riderBehavior)
        {
            List<float> slopesBehind;
            // A window below 1 turns off smoothing and reuses the same list object as slopes
            // rather than a copy.
            if (riderBehavior.SlopeSmoothDistanceBehind < 1)
            {
                slopesBehind = slopes;
            }
            else
            {
                var smoothed = new float[slopes.Count];
                var sum = 0f;
                // Trailing window with a running sum; with window 3 and slopes [1, 2, 3, 4] the
                // result is [1, 1.5, 2, 3], dividing by fewer values at the start.
                for (var i = 0; i < slopes.Count; i++)
                {
                    sum += slopes[i];
                    if (i >= riderBehavior.SlopeSmoothDistanceBehind)
                    {
                        sum -= slopes[i - riderBehavior.SlopeSmoothDistanceBehind];
                    }
                    smoothed[i] = sum / Math.Min(i + 1, riderBehavior.SlopeSmoothDistanceBehind);
                }
                slopesBehind = new List<float>(smoothed);
            }

            List<float> slopesAhead;
            if (riderBehavior.SlopeSmoothDistanceAhead < 1)
            {
                slopesAhead = slopes;
            }
            else
            {
                var smoothed = new float[slopes.Count];
                var sum = 0f;
                // Leading window walked from the end; with window 3 and slopes [1, 2, 3, 4] the
                // result is [2, 3, 3.5, 4], dividing by fewer values near the finish.
                for (var i = slopes.Count - 1; i >= 0; i--)
                {
                    sum += slopes[i];
                    if (i + riderBehavior.SlopeSmoothDistanceAhead < slopes.Count)
                    {
                        sum -= slopes[i + riderBehavior.SlopeSmoothDistanceAhead];
                    }
                    smoothed[i] = sum / Math.Min(slopes.Count - i, riderBehavior.SlopeSmoothDistanceAhead);
                }
                slopesAhead = new List<float>(smoothed);
            }

            // The first element is the input list itself, unsmoothed.
            return (slopes, slopesBehind, slopesAhead);
        }
    }
}
