/*
 * Keeps the session's rider list ordered and derives rankings, priority riders and clusters from
 * it. Each Update sorts the riders, assigns NetRank and records first-passage data. Even calls
 * then recompute the priority selection through PriorityRidersResolver. Odd calls only re-sort
 * that selection and rebuild clusters, at most once per 0.1 seconds of Clock time. Priority events
 * and the start-order flag pass through to the inner resolver, while clustering gap and size
 * follow the route length and PinOnProfileCount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Sydenor.Backend.Friend.Model;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Settings;
using Sydenor.Backend.Utils;
using PeldaRia.Utils.Clocks;

namespace Sydenor.Backend.Training {
    public class RidersUpdateResolver {
        private const double DefaultPinOnProfileCount = 50;
        
        /// <summary>
        /// Handlers are stored on the inner resolver, so they fire whenever its selection changes.
        /// </summary>
        public event Action<IRider> PriorityRiderAdded {
            add => priorityRidersResolver.PriorityRiderAdded += value;
            remove => priorityRidersResolver.PriorityRiderAdded -= value;
        }
        
        public event Action<int> PriorityRiderRemoved {
            add => priorityRidersResolver.PriorityRiderRemoved += value;
            remove => priorityRidersResolver.PriorityRiderRemoved -= value;
        }
        
        public event Action<IRider> RiderAdded = _ => { };
        public event Action<int> RiderRemoved = _ => { };
        
        public int MainRiderId { get; private set; }
        public int GroupRideLeaderId { get; private set; }
        
        public bool AllowStartOrder { 
            get => priorityRidersResolver.AllowStartOrder;
            set => priorityRidersResolver.AllowStartOrder = value; 
        }

        public bool CanUsePriorityRiders {
            // An assigned value overrides the feature flag from then on; until then the flag is
            // read on every get and defaults to false.
            get => forceUsePriorityRiders ?? featureFlagManager.GetBool(FeatureFlags.FeatureFlag.RidersPrioritization, false);
            set => forceUsePriorityRiders = value;
        }
        
        public bool ShowFriendsOnly { get; set; }
        
        private readonly List<IRouteRider> sortedRiders = new List<IRouteRider>();
        private readonly List<RidersCluster> sortedClusters = new List<RidersCluster>();
        private readonly HashSet<int> clusteringExcludedId = new HashSet<int>();
        private readonly Sydenor.Backend.FeatureFlags.IFeatureFlagManager featureFlagManager;
        private readonly RidersClustering ridersClustering;
        private readonly PriorityRidersResolver priorityRidersResolver;
        private readonly FirstPassageTimeCurve firstPassageCurve = new FirstPassageTimeCurve();
        /// <summary>
        /// Friend uids given through SetFriends; these are kept apart from the friend set
        /// PriorityRidersResolver builds from settings.
        /// </summary>
        private HashSet<string> friendFirebaseUids;
        private readonly double routeLength;
        
        private bool? forceUsePriorityRiders;
        private double pinOnProfileCount = DefaultPinOnProfileCount;
        /// <summary>
        /// Its parity decides which half of the work an Update does.
        /// </summary>
        private int updateCounter;
        private TimeSpan? lastUpdateClustersTimestamp;

        public RidersUpdateResolver(
            TrainingScreenSettings settings,
            Sydenor.Backend.FeatureFlags.IFeatureFlagManager featureFlagManager = null) {
            // Falls back to the IoC container when no manager is passed.
            this.featureFlagManager = featureFlagManager
                                      ?? Caliburn.Micro.IoC.Get<Sydenor.Backend.FeatureFlags.IFeatureFlagManager>();
            // Null settings gives a route length of 20000.
            routeLength = settings?.Route.RouteOverview.DistanceMeters ?? 20000;
            var (maxRidersGap, maxClusterSize) = GetClusteringParameters(routeLength, pinOnProfileCount);
            ridersClustering = new RidersClustering(maxRidersGap, maxClusterSize);
            priorityRidersResolver = new PriorityRidersResolver(settings);
        }

        public double PinOnProfileCount {
            get => pinOnProfileCount;
            set {
                // Clustering parameters are recomputed only on an actual change.
                if (value == pinOnProfileCount) {
                    return;
                }
                pinOnProfileCount = value;
                UpdateClusteringParameters();
            }
        }
        
        public IReadOnlyList<IRouteRider> SortedRiders => sortedRiders;
        public PriorityRidersResolver PriorityRidersResolver => priorityRidersResolver;
        public RidersClustering RidersClustering => ridersClustering;
        
        public IReadOnlyList<IRouteRider> PriorityRiders => priorityRidersResolver.PriorityRiders;
        public IReadOnlyList<RidersCluster> SortedCluster => sortedClusters;

        /// <summary>
        /// Number of riders that got a <see cref="IRouteRider.NetRank"/> during the last <see cref="Update"/>.
        /// </summary>
        public int NetRankRiderCount { get; private set; }

        /// <summary>
        /// Race time of the front at the given distance, recorded during <see cref="Update"/>.
        /// </summary>
        public double? FrontTimeAtDistance(double distance) => firstPassageCurve.TimeAtDistance(distance);

        public void ResetFirstPassageData() => firstPassageCurve.Reset();

        /// <summary>
        /// A duplicate Id is ignored without raising an event. The rider is appended unsorted, and
        /// the next Update puts it in order.
        /// </summary>
        public void AddRider(IRouteRider rider) {
            if (ContainsRider(rider.Id)) {
                return;
            }
            sortedRiders.Add(rider);
            RiderAdded?.Invoke(rider);
        }

        public void RemoveRider(int riderId) {
            var indexOf = sortedRiders.FindIndex(r => r.Id == riderId);
            if (indexOf == -1) {
                return;
            }
            sortedRiders.RemoveAt(indexOf);
            RiderRemoved?.Invoke(riderId);
        }
        
        public IRouteRider GetRider(int riderId) {
            return sortedRiders.Find(r => r.Id == riderId);
        }
        
        /// <summary>
        /// Without an extra predicate only the uid is matched; the first match in the current order
        /// wins.
        /// </summary>
        public IRouteRider GetRiderWithFirebaseUid(string firebaseUid, Func<IRouteRider, bool> anotherPredicate = null) {
            return sortedRiders.FirstOrDefault(r => r.FirebaseUid == firebaseUid && (anotherPredicate?.Invoke(r) ?? true));
        }

        /// <summary>
        /// Null clears the set, so IsFriend becomes false for every rider.
        /// </summary>
        public void SetFriends(IReadOnlyList<FriendData> friends) {
            friendFirebaseUids = friends != null
                ? new HashSet<string>(friends.Select(f => f.FirebaseUid))
                : null;
        }

        public bool IsFriend(IRider rider) {
            return friendFirebaseUids != null && friendFirebaseUids.Contains(rider.FirebaseUid);
        }
        
        public bool ContainsRider(int riderId) => GetRider(riderId) != null;
        
        public void Update(int mainRiderId, int groupRideLeaderId, 
            bool excludeSegmentRiders = false, IEnumerable<int> sceneRiderIds = null) {
            MainRiderId = mainRiderId;
            GroupRideLeaderId = groupRideLeaderId;
            // Sorting must come before NetRank, since a rank is the position among ranked riders
            // in this order.
            SortRiders(sortedRiders);
            NetRankRiderCount = CalculateNetRank();
            
            if (updateCounter % 2 == 0) {
                UpdatePriorityRiders(mainRiderId, groupRideLeaderId, sceneRiderIds);
            } else {
                SortPriorityRiders();
                // Clusters are rebuilt only on odd calls and at most once per 0.1 s, so they can
                // trail the rider order slightly.
                if (lastUpdateClustersTimestamp == null
                    || Clock.SecondsSince(lastUpdateClustersTimestamp.Value) > .1) {
                    UpdateClusters(mainRiderId, groupRideLeaderId, excludeSegmentRiders);
                }
            }
            
            updateCounter++;
            // Resets the counter long before it could overflow.
            if (updateCounter == int.MaxValue / 2) {
                updateCounter = 0;
            }
        }
        
        /// <summary>
        /// Insertion sort over cached snapshot items. It is stable and runs in close to linear time
        /// when the order changed little since the previous call. The items live in one static list
        /// shared by every caller, which grows to the longest list ever sorted.
        /// </summary>
        public static void SortRiders(List<IRouteRider> riders) {
            if (riders.Count < 2) {
                return;
            }
            
            // This reserves single instance of `RiderSortItem` in memory for future sorting.
            for (var i = sortItems.Count; i < riders.Count; i++) {
                sortItems.Add(new RiderSortItem());
            }
            
            // Rider fields are copied into the items, so comparisons read a fixed snapshot instead
            // of live properties.
            sortItems[0].Set(riders[0]);
            for (var i = 1; i < riders.Count; i++) {
                sortItems[i].Set(riders[i]);
                
                // The item is held aside because shifting overwrites slot i.
                var sortItem = sortItems[i];
                var j = i - 1;
                for (; j >= 0 && ShouldSwapRiders(sortItems[j], sortItem); j--) {
                    sortItems[j + 1] = sortItems[j];
                }
                
                sortItems[j + 1] = sortItem;
            }
            
            for (var i = 0; i < riders.Count; i++) {
                riders[i] = sortItems[i].Rider;
            }
        }
        
        private static readonly List<RiderSortItem> sortItems = new List<RiderSortItem>();
        
        private class RiderSortItem {
            public IRouteRider Rider;
            public int Id;
            public bool IsAtFinish;
            public double FinishTime;
            public double RouteDistance;
            
            public void Set(IRouteRider rider) {
                Rider = rider;
                Id = rider.Id;
                IsAtFinish = rider.IsAtFinish;
                FinishTime = rider.FinishTime;
                RouteDistance = rider.RouteDistance;
            }
        }

        /// <summary>Ordering: unfinished riders by distance descending, finished riders by FinishTime ascending,
        /// id descending on ties. Finished riders go before unfinished riders.</summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static bool ShouldSwapRiders(RiderSortItem a, RiderSortItem b) {
            // True means a must move after b. On equal distance or finish time the larger Id goes
            // first, and equal Ids keep their order.
            if (!a.IsAtFinish && !b.IsAtFinish) {
                if (a.RouteDistance > b.RouteDistance) {
                    return false;
                }
                if (a.RouteDistance < b.RouteDistance) {
                    return true;
                }
                return a.Id < b.Id;
            }

            if (a.IsAtFinish) {
                if (b.IsAtFinish) {
                    if (a.FinishTime < b.FinishTime) {
                        return false;
                    }
                    if (a.FinishTime > b.FinishTime) {
                        return true;
                    }
                    return a.Id < b.Id;
                }
                // Finishers stay ahead of non-finishers.
                return false;
            }
            
            // a unfinished and b finished: finisher goes in front.
            return true;
        }

        /// <summary>
        /// Only NetRider and RealRider take a rank, so ranks stay consecutive across skipped
        /// riders. Each ranked rider also feeds the first-passage curve. Returns the number ranked.
        /// </summary>
        private int CalculateNetRank() {
            var index = 0;
            foreach (var rider in sortedRiders) {
                // Only NetRider and RealRider participate in NetRank assignment.
                if (rider is not NetRider and not RealRider) {
                    continue;
                }
                rider.NetRank = index;
                index++;
                firstPassageCurve.Record(rider);
            }
            return index;
        }

        private void UpdatePriorityRiders(int mainRiderId, int groupRideLeaderId, IEnumerable<int> sceneRiderIds) {
            priorityRidersResolver.Update(sortedRiders, mainRiderId,
                groupRideLeaderId, sceneRiderIds);
        }
        
        private void SortPriorityRiders() {
            priorityRidersResolver.SortPriorityRiders();
        }

        private void UpdateClusters(int mainRiderId, int groupRideLeaderId, bool excludeSegmentRiders) {
            // The main rider and group leader are always kept out of clusters.
            clusteringExcludedId.Clear();
            clusteringExcludedId.Add(mainRiderId);
            clusteringExcludedId.Add(groupRideLeaderId);

            // Segment riders, and non-friends in friends-only mode, are excluded too.
            if (excludeSegmentRiders || ShowFriendsOnly) {
                foreach (var rider in sortedRiders) {
                    if (excludeSegmentRiders && rider is SegmentRider) {
                        clusteringExcludedId.Add(rider.Id);
                    }
                    if (ShowFriendsOnly && !IsFriend(rider)) {
                        clusteringExcludedId.Add(rider.Id);
                    }
                }
            }
            
            ridersClustering.Cluster(sortedRiders, clusteringExcludedId, sortedClusters);
            
            // This timestamp drives the 0.1 s limit in Update.
            lastUpdateClustersTimestamp = Clock.Now;
        }

        private void UpdateClusteringParameters() {
            var (maxRidersGap, maxClusterSize) = GetClusteringParameters(routeLength, pinOnProfileCount);
            ridersClustering.MaxRidersGap = maxRidersGap;
            ridersClustering.MaxClusterSize = maxClusterSize;
        }

        private static (double, double) GetClusteringParameters(double routeLength, double pinOnProfileCount) {
            // Example: a route of 20000 with 50 pins gives 400 per pin, so the max gap is 300 and
            // the max cluster size is 700.
            var profilePinDistanceOnScreen = routeLength / pinOnProfileCount;
            return (profilePinDistanceOnScreen * 0.75, profilePinDistanceOnScreen * 1.75);
        }
    }
}
