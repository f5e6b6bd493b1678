/*
 * Chooses a capped set of priority riders around the main rider. Update walks outward from the
 * main rider through the distance-sorted list in bins of BinLength, alternating between riders
 * ahead and riders behind. In each bin, scene riders and start riders always enter, and the
 * remaining slots up to BinCapacity go to the best-ranked other riders, friends first. The main
 * rider and group ride leader are then forced in and the list is re-sorted. Added and removed
 * events fire by comparing against the previous selection, and each rider's IsPriorityRider flag
 * is rewritten on every Update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Settings;
using Sydenor.Backend.Utils;
using PeldaRia.Maths;

namespace Sydenor.Backend.Training {
    public class PriorityRidersResolver {
        private const int DefaultMaximumRiderCount = 200;
        
        private readonly List<IRouteRider> priorityRiders = new List<IRouteRider>();
        /// <summary>
        /// Snapshot of the previous selection, kept in one reused set so the change events can be
        /// worked out by difference.
        /// </summary>
        private readonly HashSet<IRouteRider> oldPriorityRiders = new HashSet<IRouteRider>();
        /// <summary>
        /// Candidates of the bin being filled, cleared at the start of each bin. A taken entry is
        /// set to null rather than removed, so indices stay valid while the selection loop runs.
        /// </summary>
        private readonly List<IRouteRider> toBePriorityRiders = new List<IRouteRider>();
        private readonly HashSet<string> friends;
        
        /// <summary>
        /// Start and scene riders already placed during the current Update. These carry across bins
        /// so AddPriorityRiders can keep room for the ones not reached yet.
        /// </summary>
        private int addedStartRiderCount;
        private int addedSceneRiderCount;
        
        public event Action<IRider> PriorityRiderAdded = _ => { };
        public event Action<int> PriorityRiderRemoved = _ => { };
        
        public int MaximumRiderCount { get; set; } = DefaultMaximumRiderCount;
        
        /// <summary>
        /// Width of one bin in route distance, measured from the bin's first rider.
        /// </summary>
        public double BinLength { get; set; } = 10;
        
        /// <summary>
        /// Slots per bin that AddPriorityRiders tops up with ordinary riders; scene and start
        /// riders can push a bin past this.
        /// </summary>
        public int BinCapacity { get; set; } = 15;
        
        public PriorityRidersResolver(TrainingScreenSettings settings) {
            // Start-order reservation is on only in competitive mode. Null settings turns it off
            // and gives an empty friend set.
            AllowStartOrder = settings?.IsCompetitiveMode() == true;
            friends = CreateFriends(settings?.Friends);
        }

        public IReadOnlyList<IRouteRider> PriorityRiders => priorityRiders;

        public bool AllowStartOrder { get; set; }
        
        public void Update(List<IRouteRider> sortedRiders, int mainRiderId, int groupRideLeaderId, IEnumerable<int> sceneRiderIds) {
            bool IsValid(int l) => l >= 0 && l < sortedRiders.Count;
            
            // The previous selection is copied before clearing so HandlePriorityRidersChange can
            // compare against it.
            oldPriorityRiders.Clear();
            oldPriorityRiders.UnionWith(priorityRiders);
            priorityRiders.Clear();

            var mainLeaderIndex = -1;
            for (var i = 0; i < sortedRiders.Count; i++) {
                var rider = sortedRiders[i];
                if (rider.Id == mainRiderId) {
                    mainLeaderIndex = i;
                }
                // Flags are cleared for every rider here and set again only for the final
                // selection.
                rider.IsPriorityRider = false;
            }
            
            // Without the main rider in the list, every rider becomes a priority rider and
            // MaximumRiderCount is not applied.
            if (mainLeaderIndex < 0) {
                priorityRiders.AddRange(sortedRiders);
                HandlePriorityRidersChange(oldPriorityRiders);
                return;
            }

            var mainLeaderDistance = sortedRiders[mainLeaderIndex].RouteDistance;
            var sceneRiders = sceneRiderIds != null ? new HashSet<int>(sceneRiderIds) : new HashSet<int>();
            const float startRiderCountThreshold = 200;
            // Start riders are those whose Id is at most startRiderCount. The count is nonzero
            // only when start order is allowed and the main rider is under distance 200. The Lerp
            // arguments pair distance 0 with MaximumRiderCount and distance 200 with 0, and the
            // result is rounded up.
            var startRiderCount = AllowStartOrder && mainLeaderDistance < startRiderCountThreshold
                ? VTMath.CeilToInt(VTMath.Lerp(0, MaximumRiderCount, startRiderCountThreshold, 0, mainLeaderDistance))
                : 0;
            
            // The backward walk starts at the main rider itself, so the main rider belongs to the
            // first bin toward lower indices (larger distances). The forward walk starts just
            // behind it.
            var backwardIndex = mainLeaderIndex;
            var forwardIndex = mainLeaderIndex + 1;
            
            addedStartRiderCount = 0;
            addedSceneRiderCount = 0;
            // Each pass takes one bin per side, so the selection grows evenly until both walks
            // return -1 or the cap is reached. Forced riders in a bin can overshoot the cap, and
            // the check below trims that overshoot.
            while ((IsValid(backwardIndex) || IsValid(forwardIndex)) && priorityRiders.Count < MaximumRiderCount) {
                if (IsValid(backwardIndex)) {
                    backwardIndex = SelectRiders(sortedRiders, backwardIndex, -1, startRiderCount, sceneRiders);
                }
                if (IsValid(forwardIndex)) {
                    forwardIndex = SelectRiders(sortedRiders, forwardIndex, 1, startRiderCount, sceneRiders);
                }
            }

            if (priorityRiders.Count > MaximumRiderCount) {
                priorityRiders.RemoveFrom(MaximumRiderCount);
            }

            // The main rider and group leader get in even if binning left them out; ids of zero or
            // below mean there is no such rider.
            ForceAddRiders(sortedRiders, new[] {mainRiderId, groupRideLeaderId}.ToList());
            
            // Sort again priority riders list for SortedProgressCluster filling.
            RidersUpdateResolver.SortRiders(priorityRiders);
            HandlePriorityRidersChange(oldPriorityRiders);
        }
        
        public void SortPriorityRiders() {
            RidersUpdateResolver.SortRiders(priorityRiders);
        }
        
        /// <summary>
        /// Consumes one bin starting at startIndex and moving dir (+1 behind, -1 ahead). Returns
        /// the index of the first rider outside the bin, or -1 at the end of the list. Example:
        /// with BinLength 10, a forward bin starting at distance 500 takes riders down to 490 and
        /// stops at the first rider below that.
        /// </summary>
        private int SelectRiders(List<IRouteRider> sortedRiders, int startIndex, int dir, int startRiderCount, HashSet<int> sceneRiderIds) {
            var startDistance = sortedRiders[startIndex].RouteDistance;
            var distance = dir > 0
                ? startDistance - BinLength
                : startDistance + BinLength;
            
            var binSize = 0;
            toBePriorityRiders.Clear();
            for (var i = startIndex; dir > 0 ? i < sortedRiders.Count : i >= 0; i += dir) {
                var rider = sortedRiders[i];
                // A rider past the boundary closes this bin; the bin is topped up from its
                // candidates, and this rider opens the next bin.
                if ((dir > 0 && rider.RouteDistance < distance) || (dir < 0 && rider.RouteDistance > distance)) {
                    AddPriorityRiders(binSize, startRiderCount, sceneRiderIds.Count);
                    return i;
                }
                
                // Scene riders and start riders always enter and count toward the bin; a scene
                // rider with a start-rider Id counts in both tallies. All other riders only become
                // candidates.
                if (sceneRiderIds.Contains(rider.Id)) {
                    priorityRiders.Add(rider);
                    binSize++;
                    addedSceneRiderCount++;
                    if (rider.Id <= startRiderCount) {
                        addedStartRiderCount++;
                    }
                } else if (rider.Id <= startRiderCount) {
                    priorityRiders.Add(rider);
                    binSize++;
                    addedStartRiderCount++;
                } else {
                    toBePriorityRiders.Add(rider);
                }
            }
            
            // Reaching the end of the list also closes the bin.
            AddPriorityRiders(binSize, startRiderCount, sceneRiderIds.Count);
            return -1;
        }
        
        private void AddPriorityRiders(int binSize, int startRiderCount, int sceneRiderCount) {
            // Calculate also future start riders and scene riders in front of us
            // i.e: Keep some space to future start riders. There is nothing worse than
            //  not showing start line on screen at GO.
            for (; binSize < BinCapacity; binSize++) {
                var placesLeft = MaximumRiderCount - priorityRiders.Count;
                // How much scene riders are remaining we need to add.
                var sceneRidersLeft = sceneRiderCount - addedSceneRiderCount;
                // How much start riders are remaining we need to add.
                var startRidersLeft = startRiderCount - addedStartRiderCount;
                
                // Stops once free places no longer exceed the scene and start riders still to
                // come. Example: cap 200 with 180 taken leaves 20; if 12 scene and 8 start riders
                // remain, 20 <= 20 and no ordinary rider is added. Every requested scene id is
                // counted, including ids that are not in the list.
                if (placesLeft <= 0 || placesLeft <= sceneRidersLeft + startRidersLeft) {
                    break;
                }

                if (!AddPriorityRider()) {
                    break;
                }
            }
        }
        
        /// <summary>
        /// Moves the highest-priority NetRider from the candidates into the selection; on equal
        /// priority the earliest one wins. If no candidate is a NetRider, the first remaining one
        /// is taken. Returns false once every candidate is used.
        /// </summary>
        private bool AddPriorityRider() {
            if (toBePriorityRiders.Count == 0) {
                return false;
            }

            var index = -1;
            var maximumPriority = double.MinValue;
            for (var i = 0; i < toBePriorityRiders.Count; i++) {
                var rider = toBePriorityRiders[i];
                if (rider == null) {
                    continue;
                }

                if (rider is not NetRider netRider) {
                    continue;
                }
                
                var priority = GetPriority(netRider);
                if (priority > maximumPriority) {
                    index = i;
                    maximumPriority = priority;
                }
            }

            if (index != -1) {
                AddRider(index);
                return true;
            }

            for (var i = 0; i < toBePriorityRiders.Count; i++) {
                if (toBePriorityRiders[i] != null) {
                    AddRider(i);
                    return true;
                }
            }
            
            return false;
            
            void AddRider(int index) {
                priorityRiders.Add(toBePriorityRiders[index]);
                toBePriorityRiders[index] = null;
            }
        }
        
        /// <summary>
        /// Career level index plus 1000 for a friend, so a friend outranks any non-friend whose
        /// level index is less than 1000 higher.
        /// </summary>
        private double GetPriority(NetRider netRider) {
            var priority = netRider.CareerLevelIndex;
            if (IsFriend(netRider)) {
                priority += 1000;
            }
            return priority;
        }
        
        /// <summary>
        /// Appends each listed rider not yet selected while there is room. When the list is full,
        /// it overwrites from the last slot backward: with 200 selected and two missing riders,
        /// slots 199 and 198 are replaced. Ids not found in sortedRiders are ignored.
        /// </summary>
        private void ForceAddRiders(List<IRouteRider> sortedRiders, List<int> riderIds) {
            var toBeAddedRiders = new List<IRouteRider>();
            foreach (var riderId in riderIds) {
                if (riderId <= 0 || priorityRiders.Any(r => r.Id == riderId)) {
                    continue;
                }
                var rider = sortedRiders.Find(r => r.Id == riderId);
                if (rider != null) {
                    toBeAddedRiders.Add(rider);
                }
            }
            
            var startIndex = priorityRiders.Count - 1;
            foreach (var rider in toBeAddedRiders) {
                if (priorityRiders.Count < MaximumRiderCount) {
                    priorityRiders.Add(rider);
                } else if (startIndex >= 0) {
                    priorityRiders[startIndex] = rider;
                    startIndex--;
                }
            }
        }
        
        /// <summary>
        /// Removal events carry only the Id and are raised before any addition events.
        /// </summary>
        private void HandlePriorityRidersChange(HashSet<IRouteRider> oldRidersSet) {
            foreach (var rider in priorityRiders) {
                rider.IsPriorityRider = true;
            }
            var newRidersSet = new HashSet<IRouteRider>(priorityRiders);
            foreach (var oldRider in oldRidersSet) {
                if (!newRidersSet.Contains(oldRider)) {
                    PriorityRiderRemoved?.Invoke(oldRider.Id);
                }
            }
            foreach (var newRider in priorityRiders) {
                if (!oldRidersSet.Contains(newRider)) {
                    PriorityRiderAdded?.Invoke(newRider);
                }
            }
        }
        
        private bool IsFriend(IRouteRider rider) {
            if (rider == null || string.IsNullOrEmpty(rider.FirebaseUid)) {
                return false;
            }

            return friends.Contains(rider.FirebaseUid);
        }

        /// <summary>
        /// Empty uids are skipped, and null input gives an empty set, which makes IsFriend false
        /// for every rider.
        /// </summary>
        private static HashSet<string> CreateFriends(IReadOnlyList<Friend.Model.FriendData> friendsData) {
            var friendUids = new HashSet<string>();
            if (friendsData == null) {
                return friendUids;
            }

            foreach (var t in friendsData) {
                if (!string.IsNullOrEmpty(t.FirebaseUid)) {
                    friendUids.Add(t.FirebaseUid);
                }
            }

            return friendUids;
        }
    }
}
