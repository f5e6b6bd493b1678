/*
 * Drives the segment overlay during training: a progress view plus a leaderboard of riders' rows.
 * The controller's events run the phases: approach builds rows from stored efforts and the local
 * rider, start shows progress and live titles, and finish or abort go back to totals or hide
 * everything. A 250 ms timer refreshes live times and gaps, re-sorts the rows and trims how many
 * are shown. Two flags combine so that logic and outside suppression can each hide the widget. The
 * number of visible rows is set from the panel's height.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Sydenor.Backend.Friend.Model;
using Sydenor.Backend.Route.RouteSegments.Model;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Route.RouteSegments;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.UI.Training.RouteSegments;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Training.Customization;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.RouteSegments
{
    public class RouteSegmentWidget : UitkTemplateScript, ITrainingScreenWidget
    {
        /// <summary>
        /// Used with RiderEntryHeight: each extra 52 px of height beyond 1080 adds roughly one
        /// visible row.
        /// </summary>
        private const float ReferenceScreenHeight = 1080f;
        private const float RiderEntryHeight = 52f;

        private readonly RouteSegmentProgressView progressWidget;

        private RouteSegmentsController segmentController;
        private RidersUpdateResolver updateResolver;

        private readonly Label resultsTitle;
        private readonly Label liveResultsTitle;
        private readonly VisualElement riderList;
        private readonly VisualTreeAsset riderAsset;
        /// <summary>
        /// Parallel to riderList's children. The sort comparers match VisualElements back to rows
        /// through this list, so every child must have an entry here.
        /// </summary>
        private readonly List<RouteSegmentRider> riders = new();
        private readonly IUserProfile mainRiderProfile;
        private IReadOnlyList<FriendData> currentUserFriends;
        private RouteSegmentRider mainRider;

        /// <summary>
        /// Recomputed when the geometry changes. It stays 10 until the first usable height arrives.
        /// </summary>
        private int maxRidersDisplayed = 10;
        private float screenHeight;

        /// <summary>
        /// The state the segment logic asks for. It starts true so the first
        /// SetWidgetVisibility(false) really collapses the widget.
        /// </summary>
        private bool isVisibleByLogic = true;
        private bool isActuallyVisible = true;

        private bool widgetSuppressed;
        private bool virtualShiftingControlsVisible;

        public bool IsActuallyVisible => isActuallyVisible;

        public bool VirtualShiftingControlsVisible
        {
            get => virtualShiftingControlsVisible;
            set
            {
                if (virtualShiftingControlsVisible == value)
                    return;

                virtualShiftingControlsVisible = value;
                RecalculateMaxRidersDisplayed();
            }
        }

        /// <summary>
        /// Baseline row count at the 1080 px reference height. It is smaller when virtual shifting
        /// controls take up space.
        /// </summary>
        private int MaxRidersForReferenceResolution => VirtualShiftingControlsVisible ? 5 : 8;

        public Action<bool> WidgetVisibilityChanged { get; set; }

        /// <summary>
        /// Written through on every set, even with the same value, but UpdateVisibility only acts
        /// on a real change.
        /// </summary>
        public bool SuppressWidget
        {
            get => widgetSuppressed;
            set
            {
                widgetSuppressed = value;
                UpdateVisibility();
            }
        }

        public RouteSegmentWidget(VisualElement root) : base(root)
        {
            mainRiderProfile = IoC.Get<IUserProfileManager>()?.GetUser();

            progressWidget = new RouteSegmentProgressView(root.AssertQ("RouteSegmentProgress"));

            var resultsRoot = root.AssertQ("Results");
            resultsTitle = resultsRoot.AssertQ<Label>("ResultsTitle");
            liveResultsTitle = resultsRoot.AssertQ<Label>("LiveResultsTitle");
            riderList = resultsRoot.AssertQ("Riders");

            // The template must hold at least one sample row. Its template is kept for cloning,
            // then the samples are removed.
            riderAsset = riderList.Children().First().GetTemplate();
            riderList.Clear();

            SetWidgetVisibility(false);
            SetProgressVisibility(false);

            RegisterUpdateFunc(UpdateRiders, TimeSpan.FromMilliseconds(250));
        }

        public void Init(RouteSegmentsController routeSegmentsController, RidersUpdateResolver riderUpdateResolver,
            IReadOnlyList<FriendData> friends)
        {
            // A null controller hides the widget and subscribes nothing, so the timer keeps
            // finding no controller and keeps it hidden.
            if (routeSegmentsController is null)
            {
                this.SetDisplay(false);
                return;
            }

            segmentController = routeSegmentsController;
            updateResolver = riderUpdateResolver;
            currentUserFriends = friends ?? new List<FriendData>();

            routeSegmentsController.OnApproachingSegment += OnApproach;
            routeSegmentsController.OnSegmentStarted += OnStart;
            routeSegmentsController.OnSegmentFinished += (_, result) => { OnFinished(result); };
            routeSegmentsController.OnSegmentAbort += OnAbort;

            SetWidgetVisibility(false);
            SetProgressVisibility(false);
        }

        public void SyncWithBanner(RouteSegmentBannerWidget bannerWidget)
        {
            bannerWidget.OnSummaryClosed += OnSummaryClose;
        }

        protected override void OnAttach(AttachToPanelEvent a)
        {
            base.OnAttach(a);
            // Listens on the panel's visual tree, not on this root, so the row count follows the
            // whole screen's height.
            Root.panel?.visualTree?.RegisterCallback<GeometryChangedEvent>(RootGeometryChanged);
        }

        private void UpdateRiders()
        {
            if (segmentController is null || !segmentController.CanShowRouteSegments)
            {
                SetWidgetVisibility(false);
                return;
            }

            // There is nothing to refresh until a segment is active. Visibility is left as it was.
            var segment = segmentController?.FirstActiveSegment;
            if (segment is null)
                return;

            // This local is the live tracked rider, not the mainRider row field compared against
            // just below.
            var mainRider = updateResolver.GetRider(updateResolver.MainRiderId);
            var distance = mainRider.LapDistance;

            foreach (var rider in riders)
            {
                if (rider == this.mainRider)
                {
                    rider.SetTime(segment.SegmentTime);
                    rider.LastDistanceForSort = distance;
                }
                else if (segment.SegmentTime >= rider.TimeInSeconds)
                {
                    rider.SetTotalTime();
                    rider.LastDistanceForSort = null;
                }
                else
                {
                    // Riders still on course get the gap from their ghost rider at the local
                    // rider's distance. Their ghost's route distance becomes the live position
                    // key.
                    var otherRider =
                        updateResolver
                            .GetRiderWithFirebaseUid(rider.FirebaseUid, x => x is SegmentRider) as SegmentRider;
                    if (otherRider is null)
                    {
                        rider.SetTotalTime();
                        rider.LastDistanceForSort = null;
                        continue;
                    }

                    var gap = otherRider.GetTimeGapAt(segment.SegmentTime, mainRider.LapDistance);
                    rider.LastDistanceForSort = otherRider.RouteDistance;
                    rider.SetTimeDiff(gap);
                }
            }

            // After sorting, rows without a live distance come first in time order, followed by
            // live rows with the furthest distance first.
            riderList.Sort((left, right) => SortRidersByLastPosition(left, right));

            LimitRiderCount();
        }

        private void LimitRiderCount()
        {
            var maxRiders = maxRidersDisplayed;
            // Before the segment starts the local row is hidden, so it does not use a slot.
            if (!mainRider.GetDisplay())
                maxRiders--;

            if (riders.Count <= maxRiders)
            {
                foreach (var r in riders.Where(x => x != mainRider))
                    r.SetDisplay(true);

                return;
            }

            // Too many rows: the local row and the leader are kept first, then the remaining slots
            // are filled.
            var visibleRiders = new List<RouteSegmentRider>();
            if (mainRider.Root.GetDisplay())
                visibleRiders.Add(mainRider);

            var leader = riders.FirstOrDefault(x => x.IsLeader);
            if (leader is not null)
                visibleRiders.Add(leader);

            var remainingRiders = riders.Where(x => x != mainRider && x != leader).ToList();

            if (!mainRider.GetDisplay())
            {
                // Before start, the fastest remaining efforts fill the slots.
                remainingRiders.Sort((l, r) => l.TimeInSeconds.CompareTo(r.TimeInSeconds));

                visibleRiders.AddRange(remainingRiders.Take(maxRiders - visibleRiders.Count));
            }
            else
            {
                // After start, a window is centred on the local rider. For example, with 8 slots
                // the local row and the leader use 2, leaving 6. If the local row sits at index 10
                // among 15, it is removed to leave 14, and startIndex = max(0, min(10−3, 14−6)) =
                // 7, which shows indices 7 to 12.
                remainingRiders.Add(mainRider);
                remainingRiders.Sort(SortRidersByLastPosition);

                var mainIndex = remainingRiders.IndexOf(mainRider);

                remainingRiders.Remove(mainRider);
                var remainingVisible = maxRiders - visibleRiders.Count;
                var startIndex =
                    Mathf.Max(0, Mathf.Min(mainIndex - remainingVisible / 2, remainingRiders.Count - remainingVisible));
                visibleRiders.AddRange(remainingRiders.Skip(startIndex).Take(remainingVisible));
            }

            // The local row is skipped here, so its display is only changed by OnApproach and
            // OnStart.
            foreach (var r in riders.Where(x => x != mainRider))
            {
                r.SetDisplay(visibleRiders.Contains(r));
            }
        }

        private void OnApproach(RouteSegment segment)
        {
            SetProgressVisibility(false);
            resultsTitle.SetDisplay(true);
            liveResultsTitle.SetDisplay(false);

            // Rows are rebuilt from scratch for each approached segment, so rows never carry over
            // between segments.
            riderList.Clear();
            riders.Clear();
            foreach (var effort in segment.Efforts)
            {
                var rider = new RouteSegmentRider(riderAsset, effort,
                    currentUserFriends.Any(x => x.FirebaseUid == effort.Rider.FirebaseUid));
                riders.Add(rider);
                riderList.Add(rider.Root);
            }

            mainRider = new RouteSegmentRider(riderAsset, mainRiderProfile);
            mainRider.SetDisplay(false);
            riders.Add(mainRider);
            riderList.Add(mainRider.Root);

            // Initial order is by stored time. The local row's 0 puts it first but keeps it hidden
            // until start.
            riderList.Sort((left, right) => SortRidersByTime(left, right));

            SetWidgetVisibility(true);
            LimitRiderCount();
        }

        private void OnStart(ActiveRouteSegment segment)
        {
            progressWidget.Set(segment);
            SetProgressVisibility(true);

            resultsTitle.SetDisplay(false);
            liveResultsTitle.SetDisplay(true);
            mainRider.SetDisplay(true);

            SetWidgetVisibility(true);
        }

        private void OnFinished(RouteSegmentResult result)
        {
            // A null result hides the widget and leaves the rows as they were.
            if (result is null)
            {
                SetWidgetVisibility(false);
                return;
            }

            progressWidget.Set(null);
            SetProgressVisibility(false);

            resultsTitle.SetDisplay(true);
            liveResultsTitle.SetDisplay(false);

            // Saving the local finish time before SetTotalTime and the time sort ranks the local
            // row among the stored efforts.
            mainRider.UpdateTotalTime(result.Time);
            foreach (var r in riders)
            {
                r.SetTotalTime();
            }

            riderList.Sort((left, right) => SortRidersByTime(left, right));
        }

        private void OnAbort()
        {
            progressWidget.Set(null);
            SetProgressVisibility(false);
            SetWidgetVisibility(false);
        }

        private void OnSummaryClose()
        {
            SetWidgetVisibility(false);
        }

        private int SortRidersByTime(VisualElement left, VisualElement right)
        {
            // First throws if an element is not in riders, which is why riderList and riders are
            // always filled together.
            var leftRider = riders.First(x => x.Root == left);
            var rightRider = riders.First(x => x.Root == right);

            return leftRider.TimeInSeconds.CompareTo(rightRider.TimeInSeconds);
        }

        private int SortRidersByLastPosition(VisualElement left, VisualElement right)
        {
            var leftRider = riders.First(x => x.Root == left);
            var rightRider = riders.First(x => x.Root == right);

            return SortRidersByLastPosition(leftRider, rightRider);
        }

        private int SortRidersByLastPosition(RouteSegmentRider left, RouteSegmentRider right)
        {
            // Both live: the larger distance comes first. Both finished: the smaller time comes
            // first. Otherwise the finished row comes first.
            if (left.LastDistanceForSort.HasValue && right.LastDistanceForSort.HasValue)
                return right.LastDistanceForSort.Value.CompareTo(left.LastDistanceForSort.Value);
            if (!left.LastDistanceForSort.HasValue && !right.LastDistanceForSort.HasValue)
                return left.TimeInSeconds.CompareTo(right.TimeInSeconds);
            if (left.LastDistanceForSort.HasValue)
                return 1;

            return -1;
        }

        private void RootGeometryChanged(GeometryChangedEvent evt)
        {
            // A missing target gives 0, which the height check then ignores.
            screenHeight = (evt.target as VisualElement)?.contentRect.height ?? 0;
            RecalculateMaxRidersDisplayed();
        }

        private void RecalculateMaxRidersDisplayed()
        {
            // Very small or NaN heights during layout are ignored, so the last valid count is
            // kept.
            if (float.IsNaN(screenHeight) || screenHeight < 10f)
                return;

            // Example: height 1440 gives (1440−1080)/52 ≈ 6.92, which rounds to 7, and 7 + 8 = 15
            // rows. Height 720 with shifting controls gives −7 + 5 = −2, which is clamped to 1.
            maxRidersDisplayed =
                Mathf.Max(1, Mathf.RoundToInt((screenHeight - ReferenceScreenHeight) / RiderEntryHeight) + MaxRidersForReferenceResolution);
        }

        private void SetWidgetVisibility(bool visible)
        {
            if (isVisibleByLogic == visible)
                return;

            isVisibleByLogic = visible;
            UpdateVisibility();
        }

        private void UpdateVisibility()
        {
            // The widget shows only when the logic wants it and it is not suppressed. The callback
            // runs only when that result changes.
            var visible = isVisibleByLogic && !widgetSuppressed;
            if (isActuallyVisible == visible)
                return;

            isActuallyVisible = visible;
            // Collapsing uses a style class, so the root stays in the tree and the timed updates
            // keep running.
            Root.EnableInClassList("widget-collapsed", !visible);
            WidgetVisibilityChanged?.Invoke(visible);
        }

        private void SetProgressVisibility(bool visible)
        {
            progressWidget.SetDisplay(visible);
        }
    }
}
