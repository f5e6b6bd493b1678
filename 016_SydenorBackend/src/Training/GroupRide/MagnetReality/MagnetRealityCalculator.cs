using NLog;
using PeldaRia.Logging;
using PeldaRia.Maths;
using PeldaRia.Maths.Spline;
using PeldaRia.Utils.Clocks;
using Sydenor.Backend.Training.GroupRide;
using Sydenor.Backend.Training.Riders;
using System;
using System.Collections.Generic;
using System.Linq;

using LogManager = PeldaRia.Logging.SydenorLogger;

namespace Sydenor.Backend.Training.GroupRide.MagnetReality
{
    /// <summary>
    /// Calculator used to determine the magnet reality between a virtual leader or a leader received from the network.
    /// </summary>
    public class MagnetRealityCalculator
    {
        private static readonly ILogger Log = LogManager.GetLogger();
        
        //Source of gap pair data for the leader and the rider
        private readonly List<GapPair> leaderGapData = new List<GapPair>();
        private readonly List<GapPair> riderGapData = new List<GapPair>();
        
        public double MaxMagnetTimeGap { get; private set; }
        
        private readonly LinearSpline forceReductionSpline;
        private object logRiderNotConnectedHash;
        
        
        
        #region Rider Firebase Uids
        
        /// <summary>
        /// Leader firebase UID.
        /// Only set for scenarios having a net leader
        /// </summary>
        private string NetGroupLeaderFirebaseUid { get; }
        
        /// <summary>
        /// Leader virtual rider which provides influence on this rider.
        /// </summary>
        private IRouteRider Leader { get; set; } // It has a setter so we can update it when the leader is a NetRider
        
        private MagnetLeaderType LeaderType { get; }
        
        /// <summary>
        /// Firebase UID of the main rider.
        /// </summary>
        private string RiderFirebaseUid { get; }
        
        private IRouteRiderProvider RiderProvider { get; }
        
        #endregion
        
        /// <summary>
        /// Create a new <see cref="MagnetRealityCalculator"/> instance for the specified leader.
        /// This leader will affect the specified rider FRC according to the distance and time between both riders.
        /// This constructor can be used in GroupRides where both riders are connected sensors
        /// </summary>
        /// <param name="riderFirebaseUid">Firebase UID of the rider.</param>
        /// <param name="netGroupLeaderFirebaseUid">Firebase UID of the virtual leader rider.</param>
        /// <param name="riderProvider">Provider for the group riders.</param>
        public MagnetRealityCalculator(string riderFirebaseUid,
            string netGroupLeaderFirebaseUid,
            IRouteRiderProvider riderProvider,
            double offset,
            LinearSpline forceReductionSpline) : this(
            riderFirebaseUid,
            netGroupLeaderFirebaseUid,
            null,
            riderProvider, 
            offset, 
            forceReductionSpline)
        { }
        
        /// <summary>
        /// Create a new <see cref="MagnetRealityCalculator"/> instance for the specified leader.
        /// This leader will affect the specified rider FRC according to the distance and time between both riders.
        /// This constructor can be used in GroupRides where only the rider is connected to a sensor and is not provided online by the leader or using VirtualRiders
        /// </summary>
        /// <param name="riderFirebaseUid">Firebase UID of the rider.</param>
        /// <param name="virtualGroupLeader">Virtual Leader of the group.</param>
        /// <param name="riderProvider">Provider for the group riders.</param>
        public MagnetRealityCalculator(string riderFirebaseUid,
            IRouteRider virtualGroupLeader,
            IRouteRiderProvider riderProvider,
            double offset,
            LinearSpline forceReductionSpline) : this(
            riderFirebaseUid,
            String.Empty,
            virtualGroupLeader,
            riderProvider, 
            offset, 
            forceReductionSpline)
        { }
        
        private MagnetRealityCalculator(string riderFirebaseUid,
            string netGroupLeaderFirebaseUid,
            IRouteRider virtualGroupLeader,
            IRouteRiderProvider riderProvider,
            double offset,
            LinearSpline forceReductionSpline)
        {
            if (!string.IsNullOrEmpty(netGroupLeaderFirebaseUid))
            {
                if (riderFirebaseUid == netGroupLeaderFirebaseUid)
                    throw new ArgumentException(nameof(riderFirebaseUid) + " must be different from " + nameof(netGroupLeaderFirebaseUid));
                
                NetGroupLeaderFirebaseUid = netGroupLeaderFirebaseUid;
                LeaderType = MagnetLeaderType.NetRiderMagnet;
            }
            else
            {
                Leader = virtualGroupLeader ?? throw new ArgumentException(nameof(virtualGroupLeader) + " must not be null.");
                LeaderType = MagnetLeaderType.VirtualRiderMagnet;
            }

            RiderProvider = riderProvider ?? throw new ArgumentNullException(nameof(riderProvider));
            this.forceReductionSpline = forceReductionSpline ?? throw new ArgumentNullException(nameof(forceReductionSpline));
            RiderFirebaseUid = riderFirebaseUid;
            
            // Both histories start with one pair at time 0 and distance minus the offset, so the
            // first real sample has a point to form a delta against.
            leaderGapData.Add(new GapPair(0, -offset));
            riderGapData.Add(new GapPair(0, -offset));
            
            // MaxMagnetTimeGap becomes the largest spline X that is positive; with the default
            // spline that is 20. If every X is at or below zero it stays 0.
            for (var i = 0; i < forceReductionSpline.Count; i++)
                CheckAndSetMaxMagnetTimeGap(forceReductionSpline.XAt(i));
        }
        
        /// <summary>
        /// Compute the magnet reality between the leader and the rider.
        /// </summary>
        /// <returns>A <see cref="GroupRideReality"/> object containing details on the current magnet reality.</returns>
        public GroupRideReality ComputeRideReality()
        {            
            // A null rider or leader is tolerated here, because UpdateGapData skips a null rider.
            var rider = RiderProvider.GetRider(RiderFirebaseUid);
            
            if (LeaderType == MagnetLeaderType.NetRiderMagnet)
            {
                // A net leader is looked up again on every call, so the reference follows whatever
                // the provider currently returns for that UID.
                Leader = RiderProvider.GetRider(NetGroupLeaderFirebaseUid);
            }
            
            var leaderNetRider = Leader as NetRider;
            // A net leader is treated as stale after 5 seconds without a network update. The first
            // stale call stamps a key, and the warning is logged once per stale period.
            if(leaderNetRider != null && leaderNetRider.TimeSinceLastNetworkUpdate > TimeSpan.FromSeconds(5))
            {
                if (logRiderNotConnectedHash == null) 
                    logRiderNotConnectedHash = Clock.Now.TotalMilliseconds;
                
                Log.Once(logRiderNotConnectedHash)?.Warn("GroupRide Leader not receiving data");
            }
            else
            {
                // Clearing the key lets a later outage log its warning again.
                logRiderNotConnectedHash = null;
            }

            UpdateGapData(riderGapData, rider);
            UpdateGapData(leaderGapData, Leader);

            // Until the leader has a sample with a positive training time, this returns gap 0,
            // reality 1 and the estimate flag set.
            if (leaderGapData.LastOrDefault().TimeOrZero() <= 0)
            {
                return new GroupRideReality(0, 1, true);
            }
            
            var isBehindLeader = IsBehindLeader();
            // Front is whichever rider is further along the route; when distances are equal, the
            // rider counts as front.
            var (front, rear) = GetGapData(isBehindLeader);
            // The lists are trimmed in place, so the kept history shrinks on every compute.
            CleanGapData(front, rear);
            var gap = GetGapToFrontRider(front, rear, out bool estimate);
            // The sign is positive when the rider trails the leader and negative when the rider is
            // ahead. This matches the spline, whose negative X side is for the rider being ahead.
            gap = isBehindLeader ? gap : -1 * gap;
            
            // With the default spline, a gap of 7.5 s lies between (5, 0.8) and (10, 0.6), giving
            // 0.7.
            var magnetReality = forceReductionSpline.Y(gap);
            
            return new GroupRideReality(gap, magnetReality, estimate);
        }

        /// <summary>
        /// Returns the front rider's route distance at the moment that is the given time gap back
        /// along the current gap. It returns NaN when the gap falls outside 0 to the current gap.
        /// It reuses the data as left by the last CleanGapData and assumes the front list holds at
        /// least two pairs.
        /// </summary>
        public double GetDistanceAtGap(double gap)
        {
            var isBehindLeader = IsBehindLeader();
            var (front, rear) = GetGapData(isBehindLeader);
            var gapToFrontRider = GetGapToFrontRider(front, rear, out bool estimate);
            var computeGap = VTMath.InBounds(isBehindLeader ? gap : -1 * gap, 0, gapToFrontRider);
            if (!computeGap)
            {
                return double.NaN;
            }

            double time;
            if (isBehindLeader)
            {
                // When behind, the reference moment is the leader's latest time minus the gap.
                time = front.LastOrDefault().TimeOrZero() - gap;
            }
            else
            {
                var frontPair0 = front[0];
                var frontPair1 = front[1];
                // When ahead, the reference is the rider's time at the leader's current distance,
                // interpolated from the first two front pairs, minus the gap.
                time = VTMath.Lerp(frontPair0.Dist, frontPair0.Time, frontPair1.Dist, frontPair1.Time, 
                    rear.LastOrDefault().DistOrZero()) - gap;
            }
                
            // The index is clamped to at least 1, so there is always a previous pair to
            // interpolate from. If no time reaches the target, FindIndex returns -1 and the clamp
            // turns it into 1.
            var index = VTMath.Clamp(front.FindIndex(pair => pair.Time >= time), 1, front.Count - 1);
            var gapPair0 = front[index-1];
            var gapPair1 = front[index];
            return VTMath.Lerp(gapPair0.Time, gapPair0.Dist, gapPair1.Time, gapPair1.Dist, time);
        }

        /// <summary>
        /// Get the default force reduction spline for gap to magnet force reduction.
        /// </summary>
        public static LinearSpline GetDefaultFrcSpline()
        {
            // X values are the time gap in seconds and Y values are the force factor. The factor
            // peaks at 1.3 when the rider is 30 s ahead, is neutral between -2 and 2, and falls to
            // 0.1 at 20 s behind.
            var result = new LinearSpline();
            result.AddPoint(-120, 1);
            result.AddPoint(-30, 1.3);
            result.AddPoint(-5, 1.05);
            result.AddPoint(-2, 1);
            result.AddPoint(2, 1);
            result.AddPoint(5, 0.8);
            result.AddPoint(10, 0.6);
            result.AddPoint(20, 0.1);

            return result;
        }

        private bool IsBehindLeader()
        {
            var leaderDist = leaderGapData.LastOrDefault().DistOrZero();
            var riderDist = riderGapData.LastOrDefault().DistOrZero();
            
            return riderDist < (leaderDist);
        }
        
        private void CheckAndSetMaxMagnetTimeGap(double timeGap)
        {
            if (timeGap > MaxMagnetTimeGap)
            {
                MaxMagnetTimeGap = timeGap;
            }
        }

        private static void UpdateGapData(IList<GapPair> data, IRouteRider rider)
        {
            if (rider == null)
                return;
            
            var netRider = rider as NetRider;
            if (netRider != null && !netRider.ReceivedRuntimeData)
                return;

            var lastPair = data.LastOrDefault();
            var deltaRouteDistance = rider.RouteDistance - lastPair.DistOrZero();
            var deltaTrainingTime = rider.TrainingTime - lastPair.TimeOrZero();

            // Samples less than 0.1 s of training time apart are dropped, so the speed division
            // below never uses a tiny or zero denominator.
            if (deltaTrainingTime < 0.1) // Avoid error caused by small delta training time
                return; // Avoid updating the pair 
            // A new pair is appended only when average speed since the last pair exceeds 0.2. For
            // example, 1 m over 2 s gives 0.5, so a pair is appended.
            if (deltaRouteDistance / deltaTrainingTime > 0.2)
            {
                data.Add(new GapPair(rider));
            }
            else
            {
                // When nearly stopped, the last pair is overwritten instead. Earlier times are
                // shifted forward so the gap does not grow while standing still. The loop skips
                // the last two entries.
                data[data.Count - 1] = new GapPair(rider);
                // Update all times in order to avoid negative gaps on the backwards
                for (int i = 0; i < data.Count - 2; i++)
                {
                    data[i].Time += deltaTrainingTime;
                }
            }
        }

        /// <summary>
        /// The first element of the returned tuple is always the rider that is further ahead.
        /// </summary>
        private (List<GapPair> front, List<GapPair> rear) GetGapData(bool behindLeader)
        {
            return !behindLeader ? (riderGapData, leaderGapData) : (leaderGapData, riderGapData);
        }

        private static void CleanGapData(List<GapPair> front, List<GapPair> rear)
        {
            // Only keep the last rear data point
            if (rear.Count > 1)
                rear.RemoveRange(0, rear.Count - 1);

            var rearDist = rear.LastOrDefault().DistOrZero();
            
            // Only keep two front data points which are just behind rear
            var firstValidIndex = Math.Min(front.FindIndex(pair => pair.Dist > rearDist) - 1,
                front.Count - 2);
            
            if (firstValidIndex < 1) return;
            front.RemoveRange(0, firstValidIndex);
        }

        private static double GetGapToFrontRider(IReadOnlyList<GapPair> front, IReadOnlyList<GapPair> rear,
            out bool estimate)
        {
            estimate = true; // We are estimating the gap
            
            // With too little data, the gap is 0 and flagged as an estimate.
            if (rear.Count < 1)
                return 0;
            if (front.Count < 2)
                return 0;

            return ComputeGap(front[0], front[1], rear[0], out estimate);
        }

        /// <summary>
        /// Compute the time gap between both riders based on the estimated time the follower rider will be at the leader location.
        /// </summary>
        private static double ComputeGap(GapPair leaderData0, GapPair leaderData1, GapPair followerData, out bool estimate)
        {
            // Estimate the timeStamp in the future when the follower will be at the leader position using linear estimation.
            var timeStampAtLeaderPos = VTMath.Lerp(leaderData0.Dist, leaderData0.Time, leaderData1.Dist, leaderData1.Time,
                followerData.Dist);

            // The gap is flagged as an estimate only when the two front pairs are more than 10
            // distance units apart.
            estimate = leaderData1.Dist - leaderData0.Dist > 10; // magic number
            // This is positive when the follower reaches the point later than the leader did. For
            // example, follower time 100 minus leader time 94 at that distance gives 6.
            return followerData.Time - timeStampAtLeaderPos;
        }
    }
}
