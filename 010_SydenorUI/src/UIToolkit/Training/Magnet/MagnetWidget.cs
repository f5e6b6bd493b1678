/*
 * Draws the magnet view for group ride trainings in Magnet mode where the main rider is not the
 * leader. The leader pin stays in place, the main rider pin moves by the time gap clamped to plus
 * or minus MaxGapSeconds, and up to ten dots stand for clusters of other riders. Each Update hides
 * the widget when the magnet is off, shows the disconnected label when the leader is missing and
 * has not finished, and otherwise lays out the main rider, the labels and the other riders.
 * SetTraining decides whether the magnet is used; Init supplies the resolver that lists the other
 * riders, and without one no dots are shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using PeldaRia.Maths;
using PeldaRia.Utils.Formatters;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Translation;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Training.Customization;
using UnityEngine;
using UnityEngine.UIElements;
using TimeFormat = Sydenor.Backend.Utils.TimeFormat;
using TimeFormatter = Sydenor.Backend.Utils.TimeFormatter;

namespace Sydenor.UI.UIToolkit.Training.Magnet
{
    public class MagnetWidget : UitkTemplateScript, ITrainingScreenWidget
    {
        /// <summary>
        /// A band slot: Id is its band index from 0 to 9, Pin is a dot reused across frames, and
        /// RouteDistance is the average of the riders in the band.
        /// </summary>
        private class Group
        {
            public int Id { get; private set; }
            public VisualElement Pin { get; private set; }
            public double RouteDistance { get; set; }

            public Group(int id, VisualElement pin)
            {
                Id = id;
                Pin = pin;
            }
        }

        private const string PullForwardClassName = "forward";
        private const string PullBackwardClassName = "backward";
        private const string OtherRiderClassName = "other";
        /// <summary>
        /// Used until SetTraining replaces it with the training's MaxMagnetTimeGap.
        /// </summary>
        private const float DefaultMaxGapSeconds = 20;
        private const int MaxDisplayedGroups = 10;

        private float MaxGapSeconds { get; set; } = DefaultMaxGapSeconds;
        
        private bool useMagnet;
        private readonly List<Group> groups = new List<Group>();
        private readonly List<IRouteRider> groupRideRiders = new List<IRouteRider>();
        
        private readonly VisualElement mainRider;
        private readonly VisualElement pullingIndicator;
        private readonly VisualElement leaderRider;
        private readonly Label gapLabel;
        private readonly Label savingsLabel;
        private readonly Label leaderDisconnectedLabel;
        private readonly VisualElement magnetIndicator;
        private readonly VisualElement riders;
        private readonly VisualTreeAsset riderAsset;
        private double leaderRouteDistance;
        [CanBeNull]
        private RidersUpdateResolver updateResolver;
        [CanBeNull]
        private GroupRideTraining training;

        public MagnetWidget(VisualElement root) : base(root)
        {
            mainRider = root.AssertQ("MainRider");
            pullingIndicator = root.AssertQ("PullingIndicator");
            leaderRider = root.AssertQ("LeaderRider");
            gapLabel = root.AssertQ<Label>("GapLabel");
            savingsLabel = root.AssertQ<Label>("SavingsLabel");
            leaderDisconnectedLabel = root.AssertQ<Label>("LeaderDisconnectedLabel");
            magnetIndicator = root.AssertQ("MagnetIndicator");
            riders = root.AssertQ("Riders");
            // Group dots are cloned from the main rider's template, so they share its markup and
            // only differ by the "other" class.
            riderAsset = mainRider.GetTemplate();
        }

        public void Init(RidersUpdateResolver resolver)
        {
            updateResolver = resolver;
        }

        public void SetTraining(ITraining training)
        {
            if (training is GroupRideTraining t)
            {
                this.training = t;
                MaxGapSeconds = (float) t.MaxMagnetTimeGap;
                // The property pattern also requires GroupRide to be non-null; a leader whose ID
                // equals the main rider's uid disables the magnet.
                useMagnet = t.GroupRide is {Mode: Backend.Event.Model.GroupRideMode.Magnet} && 
                            !t.GroupRide.LeaderId.Equals(this.training.MainRider.FirebaseUid);
            }
            else
            {
                this.training = null;
                useMagnet = false;
            }
        }

        protected override void Update()
        {
            base.Update();
            
            SetDisplay(useMagnet);
            if (!useMagnet) return;

            // A null leader who has finished is not treated as disconnected: layout continues, but
            // no other riders are collected.
            var leaderDisconnected = training.Leader == null && !training.LeaderFinished;
            SetLeaderDisconnected(leaderDisconnected);

            if (leaderDisconnected) return;
            
            // Update layout
            UpdateMainRider();
            UpdateOtherRiders();
        }

        private void SetLeaderDisconnected(bool leaderDisconnected)
        {
            magnetIndicator.SetDisplay(!leaderDisconnected);
            savingsLabel.SetDisplay(!leaderDisconnected);
            gapLabel.SetDisplay(!leaderDisconnected);
            leaderDisconnectedLabel.SetDisplay(leaderDisconnected);
        }

        private void UpdateMainRider()
        {
            var gap = training.RideReality.TimeGap;
            // Clamp then normalise to -1..1: with a 20 s limit, a 30 s gap gives 1 and -5 s gives
            // -0.25.
            var gapRatio = (float) gap.Clamp(-MaxGapSeconds, MaxGapSeconds) / MaxGapSeconds;
            // A non-negative gap places the main rider on the behind side of the leader.
            PositionRider(mainRider, gapRatio, gap >= 0);
            
            // Update the pulling indicator
            pullingIndicator.EnableInClassList(PullForwardClassName, gap >= 0);
            pullingIndicator.EnableInClassList(PullBackwardClassName, gap < 0);
            
            // Update labels
            gapLabel.text = $"{TimeFormatter.Format(Math.Abs(gap), TimeFormat.AdaptiveSecondsSuffix)} {I18n.Training.Get(gap > 0 ? "magnetViewBehind" : "magnetViewAhead")}";
            // Distance of RealityLevel from 100, rounded to a whole number: 80 and 120 both give
            // "20".
            var effortPercentage = $"{Math.Abs(100 - training.RideReality.RealityLevel):0}";
            // At exactly zero gap the label reads "ahead", while the pulling label and indicator
            // use the forward form.
            savingsLabel.text = gap >= 0 ? I18n.Get("MagnetWidgetPullingLabel", effortPercentage) : I18n.Get("MagnetWidgetPullingBackLabel", effortPercentage);
        }

        private void UpdateOtherRiders()
        {
            // Get the updated leader route distance. If it can't be resolved, use the cached one as it's still the best approximation we have.
            var leaderDist = training.LeaderRouteDistance();
            // A distance of 0 is taken as unresolved and the last known leader distance is kept.
            if (leaderDist != 0) leaderRouteDistance = leaderDist;
            
            // Compute dimensions
            var timeGapMax = (leaderRouteDistance - training.MainRider.RouteDistance) / training.RideReality.TimeGap * MaxGapSeconds;
            var minDistance = leaderRouteDistance - timeGapMax;
            var maxDistance = leaderRouteDistance + timeGapMax;
            
            // Get the riders for the current group
            groupRideRiders.Clear();
            // Walks the sorted riders from the end and keeps those inside the window, excluding
            // the leader and the main rider; nothing is collected without a leader or a resolver.
            if (training.Leader != null && updateResolver != null)
                for (var i = updateResolver.SortedRiders.Count - 1; i >= 0; i--)
                {
                    var rider = updateResolver.SortedRiders[i];
                    if (rider.RouteDistance < minDistance || rider.RouteDistance > maxDistance || 
                        rider.FirebaseUid == training.Leader.FirebaseUid || rider.FirebaseUid == training.MainRider.FirebaseUid) 
                        continue;
                    
                    groupRideRiders.Add(rider);
                }
            
            // Create and/or update groups
            CreateOrUpdateGroups(groupRideRiders, minDistance, maxDistance);
            
            // Update group positions
            foreach (var group in groups)
            {
                // Bands that received no riders stay hidden and are not repositioned.
                if (!group.Pin.GetDisplay()) continue;
                
                var rDiff = (float) (leaderRouteDistance - group.RouteDistance);
                // Uses the same scale as the main rider, so a band half a window behind the leader
                // lands halfway toward the left edge.
                var ratio = rDiff / (float) timeGapMax;
                PositionRider(group.Pin, ratio, rDiff >= 0);
            }
        }

        /// <summary>
        /// Behind: left = L - ratio × L, so ratio 0 sits on the leader (L) and 1 reaches 0. Ahead
        /// the ratio is negative and moves toward the right edge: with L = 100, container 400 and
        /// pin 20, ratio -1 gives 100 + 280 = 380.
        /// </summary>
        private void PositionRider(VisualElement pin, float ratio, bool behindLeader)
        {
            // Resolve horizontal offset
            pin.style.left = behindLeader ?
                leaderRider.resolvedStyle.left - ratio * leaderRider.resolvedStyle.left : 
                leaderRider.resolvedStyle.left - ratio * (riders.resolvedStyle.width - leaderRider.resolvedStyle.left - leaderRider.resolvedStyle.width);
        }

        /// <summary>
        /// Slices the window downward from maxDistance: bands 0 to 2 are 2 offsets wide and bands 3
        /// to 9 are 0.57 wide, 9.99 of 10 offsets in all. For 800..1200 the offset is 40, so band 0
        /// is 1120..1200, band 2 is 960..1040, and band 3 is 937.2..960. Both bounds are inclusive,
        /// so a rider on a shared boundary counts in both bands.
        /// </summary>
        private void CreateOrUpdateGroups(List<IRouteRider> groupRideRiders, double minDistance, double maxDistance)
        {
            // Build groups from the current group ride state
            var maxOffset = (maxDistance - minDistance) / MaxDisplayedGroups;

            // Try to use the grouping system to display less dots in the magnet to save performance and keep the view more tidy.
            for (var i = 0; i < MaxDisplayedGroups; i++)
            {
                // Loop through existing groups and look for one with the same ID. If not found, create it.
                var group = groups.SingleOrDefault(g => g.Id == i) ?? CreateGroup(i);
                var groupMaxDistance = maxDistance;
                var groupMinDistance = maxDistance - maxOffset * (i < 3 ? 2 : 0.57);
                maxDistance -= maxOffset * (i < 3 ? 2 : 0.57);
            
                // Filter the riders within the boundaries of the group
                var ridersInGroup = groupRideRiders.Where(r => r.RouteDistance >= groupMinDistance && r.RouteDistance <= groupMaxDistance).ToList();
                if (ridersInGroup.Count == 0)
                {
                    group.Pin.SetDisplay(false);
                    continue;
                }

                group.Pin.SetDisplay(true);
                
                // Compute the average route distance
                group.RouteDistance = ridersInGroup.Average(r => r.RouteDistance);
            }
        }

        /// <summary>
        /// Clones the rider template as an absolutely positioned "other" dot inside the riders
        /// container and keeps the group so later frames reuse it.
        /// </summary>
        private Group CreateGroup(int id)
        {
            var elt = riderAsset.CloneTree();
            elt.style.position = Position.Absolute;
            elt.EnableInClassList(OtherRiderClassName, true); // Small dot
            elt.SetDisplay(true);
            riders.Add(elt);

            var group = new Group(id, elt);
            groups.Add(group);
            return group;
        }
    }
}
