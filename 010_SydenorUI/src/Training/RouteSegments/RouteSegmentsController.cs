/*
 * Runs the route-segment lifecycle for a route training, driven once per frame through UpdateSafe.
 * Each update maps the main rider's previous and current lap distance to a position per segment,
 * which the code treats as negative before the start, 0 on the segment and 1 past the end.
 * Transitions between these positions move a segment from ready (riders spawned for its efforts)
 * to active, then to finished or canceled, and finally trim its riders. The shared dictionaries
 * and lists hold that state, and completed results are pushed to the training.
 * CanShowRouteSegments is recomputed on remote settings, ban, reality-level and route-distance
 * changes; when it turns false, the next update tears everything down. OnDestroy removes the
 * main-rider subscriptions that the constructor adds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using NLog;
using Sydenor.Backend;
using Sydenor.Backend.AR.Avatar;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Multiplayer.Message;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.RouteSegments.Model;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Route.RouteSegments;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Settings;
using PeldaRia.Logging;
using PeldaRia.Utils;
using UnityEngine;

namespace Sydenor.UI.Training.RouteSegments
{
    public class RouteSegmentsController : EventAggregatorSubscriber, IHandle<UserSettingsRemoteChangedMessage>, IHandle<UserBannedMessage>
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        /// <summary>
        /// A segment is set ready once its start is at most this far ahead, and HandleSegmentReady
        /// cancels it if the gap grows past this again.
        /// </summary>
        private const int SegmentReadySetDistance = 150; // meters
        /// <summary>
        /// Riders that reached the finish are terminated once they are this far ahead of the main
        /// rider, e.g. rider at 1300 and main rider at 1200 gives 1300 - 100 &gt;= 1200.
        /// </summary>
        private const int TerminationDistanceBeforeMainRider = 100; // meters
        /// <summary>
        /// After the main rider has passed a segment's end, that segment's riders are terminated
        /// once they fall this far behind him.
        /// </summary>
        private const int TerminationDistanceBehindMainRider = 15; // meters

        private readonly IAssetInstanceManager assetInstanceManager;
        private readonly IRouteManager routeManager;
        private readonly IFeatureFlagManager featureFlagManager;
        private readonly RouteTraining training;
        private readonly List<RouteSegment> segments;
        /// <summary>
        /// Keyed by segment id; activeSegmentsOrder keeps the same ids in start order, so both must
        /// be added to and removed from together or FirstActiveSegment's indexer fails.
        /// </summary>
        private readonly Dictionary<string, ActiveRouteSegment> activeSegments;
        private readonly List<string> activeSegmentsOrder;
        /// <summary>
        /// At most one result per segment id, kept by CompleteSegment.
        /// </summary>
        private readonly List<RouteSegmentResult> completedSegments;
        /// <summary>
        /// A segment counts as ready exactly while its id is a key here; the entry is removed when
        /// the segment starts or is unset.
        /// </summary>
        private readonly Dictionary<string, List<SegmentRider>> readySegmentsRiders;

        /// <summary>
        /// Lap distance seen by the previous update; it starts at 0, so the first update compares
        /// against the route start.
        /// </summary>
        private double lastDistance;
        /// <summary>
        /// Id of the most recently readied segment whose approach has not been announced yet,
        /// cleared after OnApproachingSegment fires, on start and on abort.
        /// </summary>
        private string nextSegmentIdSetAsReady;

        private bool areRouteSegmentsEnabled;
        /// <summary>
        /// Lets Update run the teardown only on the update where CanShowRouteSegments turns from
        /// true to false.
        /// </summary>
        private bool wasSegmentsEnabledLastUpdate;

        private static bool Debug => AppConfig.DebugLog.DebugRouteSegments;

        public bool CanShowRouteSegments { get; private set; }

        /// <summary>
        /// Segment riders are never shown in rider lists during event trainings.
        /// </summary>
        public bool CanShowRouteSegmentRiders => CanShowRouteSegments && training is not EventTraining;

        public Action<RouteSegmentResult, bool> OnSegmentAccomplishments { get; set; }

        public RouteSegmentsController(RouteTraining training, List<RouteSegment> segments,
            IUserSettingsManager userSettingsManager = null,
            IEventAggregator eventAggregator = null,
            IRouteManager routeManager = null,
            IFeatureFlagManager featureFlagManager = null) : base(eventAggregator, true)
        {
            this.training = training;
            // The list passed in is sorted in place before overlapping segments are dropped.
            this.segments = RemoveOverlappingSegments(segments);

            activeSegments = new Dictionary<string, ActiveRouteSegment>();
            activeSegmentsOrder = new List<string>();
            completedSegments = new List<RouteSegmentResult>();
            readySegmentsRiders = new Dictionary<string, List<SegmentRider>>();

            messenger = eventAggregator ?? IoC.Get<IEventAggregator>();

            this.assetInstanceManager = IoC.Get<IAssetInstanceManager>();
            this.routeManager = routeManager ?? IoC.Get<IRouteManager>();
            this.featureFlagManager = featureFlagManager ?? IoC.Get<IFeatureFlagManager>();
            training.MainRider.RouteDistanceModifiedAction += OnRouteDistanceModified;
            training.MainRider.RealityLevelModifiedAction += OnRealityLevelChange;
            // A missing settings manager or missing remote settings leaves segments disabled.
            areRouteSegmentsEnabled = (userSettingsManager ?? IoC.Get<IUserSettingsManager>())?.GetRemoteSettings()?.RouteSegmentsEnabled ?? false;
            CanShowRouteSegments = GetSegmentsAbilityToShow();
        }

        public Action<RouteSegment> OnApproachingSegment { get; set; }
        public Action<float> ApproachingSegmentApproxDuration { get; set; }
        public Action<ActiveRouteSegment> OnSegmentStarted { get; set; }
        public Action<RouteSegment, RouteSegmentResult> OnSegmentFinished { get; set; }
        public Action OnSegmentAbort { get; set; }

        /// <summary>
        /// Returns null rather than an empty list when no segment survived overlap filtering.
        /// </summary>
        public IReadOnlyList<RouteSegment> Segments => segments.Count > 0 ? segments : null;

        public IReadOnlyList<RouteSegmentResult> CompletedSegments => completedSegments;

        public ActiveRouteSegment FirstActiveSegment
        {
            get
            {
                if (activeSegmentsOrder.Count == 0)
                    return null;

                string segmentId = activeSegmentsOrder.FirstOrDefault();
                if (string.IsNullOrEmpty(segmentId))
                    return null;

                // The indexer throws if the order list holds an id that is missing from
                // activeSegments.
                return activeSegments[segmentId];
            }
        }

        private bool GetSegmentsAbilityToShow()
        {
            // Needs segments enabled remotely and a training that has none of the reduced-reality,
            // banned or teleport flags set.
            return areRouteSegmentsEnabled && this.training is { HasEverReducedRealityLevel: false, IsBanned: false, HasAnyTeleportUsage: false };
        }

        /// <summary>
        /// Exceptions from an update are logged and swallowed, so the caller's frame loop goes on.
        /// </summary>
        public void UpdateSafe()
        {
            try
            {
                this.Update();
            }
            catch (Exception e)
            {
                Log.Error(e, "RouteSegmentsController.Update failed!");
            }
        }

        private void Update()
        {
            // Cancels and unsets every segment and removes the terminated riders, but only once
            // per transition to disabled.
            if (!CanShowRouteSegments && wasSegmentsEnabledLastUpdate)
            {
                TerminateReadyOrActiveSegments();
                RemoveTerminatedSegmentRiders();
            }

            wasSegmentsEnabledLastUpdate = CanShowRouteSegments;
            if (!CanShowRouteSegments)
                return;

            double mainRiderDistance = training.MainRider.LapDistance;

            // Zero when the main rider has not moved since the last update, which blocks setting
            // any segment ready.
            double distancePassed = Math.Abs(mainRiderDistance - lastDistance);
            foreach (RouteSegment segment in segments)
            {
                int currentTimePosition = segment.GetPosition(mainRiderDistance);
                int previousTimePosition = segment.GetPosition(lastDistance);

                // Example: start at 1000 and rider moving from 850 to 860 gives both positions
                // negative and 1000 - 860 = 140 <= 150, so the segment becomes ready.
                bool setSegmentReady = distancePassed > 0 && previousTimePosition < 0 && currentTimePosition < 0;
                setSegmentReady &= ShouldSegmentSetReady(segment, mainRiderDistance);
                if (setSegmentReady)
                {
                    SetSegmentReady(segment);
                }

                // Runs on every update while the segment is ready, including the update that just
                // readied it.
                if (IsSegmentReady(segment))
                {
                    HandleSegmentReady(segment, training.MainRider);
                }

                if (previousTimePosition < 0 && currentTimePosition == 0)
                {
                    HandleSegmentStart(segment);
                }
                if (previousTimePosition == 0 && currentTimePosition == 1)
                {
                    HandleSegmentFinish(segment);
                }
                // While the rider stays past the end, riders that fall behind are trimmed on each
                // update.
                if (previousTimePosition == 1 && currentTimePosition == 1)
                {
                    HandleSegmentTerminating(segment);
                }
                // Moving from on or past the segment back to before its start cancels it and drops
                // its ready riders.
                if (previousTimePosition >= 0 && currentTimePosition < 0)
                {
                    TryTerminateSegment(segment);
                }
            }

            // Saved only after the loop, so every segment compares against the same previous
            // distance.
            lastDistance = mainRiderDistance;

            // Riders are flagged first and then removed from the training in one pass.
            UpdateExistingSegmentRiders();
            RemoveTerminatedSegmentRiders();
        }

        public void OnDestroy()
        {
            training.MainRider.RouteDistanceModifiedAction -= OnRouteDistanceModified;
            training.MainRider.RealityLevelModifiedAction -= OnRealityLevelChange;
        }

        /// <summary>
        /// Copies only non-empty effort lists onto segments with a matching id; unknown ids are
        /// ignored. New efforts take effect when HandleSegmentReady finds a ready segment with no
        /// riders.
        /// </summary>
        public void UpdateSegmentsEfforts(List<RouteSegment> updatedSegments)
        {
            if (updatedSegments == null || updatedSegments.Count == 0)
                return;

            foreach (RouteSegment updatedSegment in updatedSegments)
            {
                RouteSegment existingSegment = segments.FirstOrDefault(s => s.Id == updatedSegment.Id);
                if (existingSegment == null)
                    continue;

                if (!updatedSegment.Efforts.IsNullOrEmpty())
                    existingSegment.Efforts = updatedSegment.Efforts;
            }
        }

        /// <summary>
        /// Always returns the freshly fetched result. A stored completed result is replaced, and
        /// accomplishments are raised, only when it has no expected result or the new position is
        /// positive and lower.
        /// </summary>
        public async Task<RouteSegmentExpectedResult> GetRouteSegmentExpectedResult(string segmentId, double timeOnSegment)
        {
            RouteSegmentExpectedResult expectedResult = await routeManager.GetRouteSegmentExpectedResultAsync(segmentId, timeOnSegment);
            RouteSegmentResult completedSegment = completedSegments.FirstOrDefault(s => s.Segment.Id == segmentId);
            if (completedSegment == null)
                return expectedResult;

            RouteSegmentExpectedResult modifiedExpectedResult = completedSegment.ExpectedResult;
            if (modifiedExpectedResult == null || (modifiedExpectedResult.Position > expectedResult.Position && expectedResult.Position > 0))
            {
                completedSegment.SetNewExpectedResult(expectedResult);
                OnSegmentAccomplishments?.Invoke(completedSegment, completedSegment.HasNewAccomplishment);
            }
            return expectedResult;
        }

        /// <summary>
        /// Keeps segments in start order and drops any that start at or before the end of the last
        /// kept one, e.g. 0–500, 500–800, 900–1200 keeps the first and third.
        /// </summary>
        private static List<RouteSegment> RemoveOverlappingSegments(List<RouteSegment> uncheckedSegments)
        {
            List<RouteSegment> checkedSegments = new List<RouteSegment>();

            uncheckedSegments.Sort((x, y) => x.StartPointDistanceMeters.CompareTo(y.StartPointDistanceMeters));

            // Makes the first segment after sorting always fit.
            double previousEnd = double.MinValue;
            foreach (var segment in uncheckedSegments)
            {
                if (segment.StartPointDistanceMeters <= previousEnd)
                    continue; // Segment doesn't fit

                checkedSegments.Add(segment);
                previousEnd = segment.EndPointDistanceMeters;
            }

            return checkedSegments;
        }

        private void UpdateExistingSegmentRiders()
        {
            TryTerminateRiders(removalCondition: rider => rider.IsAtSegmentFinish &&
                                                          rider.LapDistance - TerminationDistanceBeforeMainRider >= training.MainRider.LapDistance);

            if (activeSegments.Count == 0)
                return;

            string firstSegmentId = activeSegmentsOrder[0];
            // Only riders of the earliest started active segment stay visible in rider lists, and
            // all are hidden when segment riders may not be shown.
            training.SegmentRiders.Values.ForEach(r => r.HiddenInRiderListViews = !CanShowRouteSegmentRiders || r.SegmentId != firstSegmentId);
        }

        private bool IsSegmentReady(RouteSegment segment) => readySegmentsRiders.TryGetValue(segment.Id, out _);

        private bool ShouldSegmentSetReady(RouteSegment segment, double mainRiderDistance)
        {
            if (IsSegmentReady(segment))
                return false;

            // Positive while the start is ahead; only the upper bound is checked here because
            // Update already requires the rider to be before the start.
            double distanceFromMainRider = segment.StartPointDistanceMeters - mainRiderDistance;
            return distanceFromMainRider <= SegmentReadySetDistance;
        }

        /// <summary>
        /// Spawns one rider per effort right away and adds it to the training; a repeated call for
        /// the same id replaces the stored list.
        /// </summary>
        private void SetSegmentReady(RouteSegment segment)
        {
            nextSegmentIdSetAsReady = segment.Id;

            var segmentRiders = segment.Efforts
                .Select(eff => SegmentRidersFactory.Create(eff, segment, training.MainRider, assetInstanceManager))
                .ToList();

            segmentRiders.ForEach(training.AddSegmentRider);
            readySegmentsRiders[segment.Id] = segmentRiders;

            if (Debug)
                Log.Info("[RRS] Segment (ID: {SegmentId}) has been set as ready", segment.Id);
        }

        /// <summary>
        /// Does nothing when the segment is not ready; otherwise terminates all of its riders.
        /// </summary>
        private void UnsetSegmentReady(RouteSegment segment)
        {
            string segmentId = segment.Id;
            if (!readySegmentsRiders.ContainsKey(segmentId))
                return;

            TryTerminateRiders(segmentId);
            readySegmentsRiders.Remove(segmentId);

            if (Debug)
                Log.Info("[RRS] Segment (ID: {SegmentId}) has been unset as ready, cause: rider's unexpected behaviour", segmentId);
        }

        private void HandleSegmentReady(RouteSegment segment, IRouteRider realRider)
        {
            if (!readySegmentsRiders.TryGetValue(segment.Id, out var segmentRiders))
                return;

            // Clamped at 0, so a rider at or past the start gives 0 and neither approach callback
            // fires.
            double distanceToSegmentStart = Math.Max(0, segment.StartPointDistanceMeters - realRider.LapDistance);
            if (distanceToSegmentStart > SegmentReadySetDistance)
            {
                // The rider moved back out of range, e.g. start 1000 and rider at 840 gives 160 >
                // 150.
                TryTerminateSegment(segment); // Cancel segment
                return;
            }

            // Announces the approach once for the most recently readied segment.
            if (CanShowRouteSegments && segment.Id == nextSegmentIdSetAsReady && distanceToSegmentStart < SegmentReadySetDistance && distanceToSegmentStart > 0)
            {
                OnApproachingSegment?.Invoke(segment);
                nextSegmentIdSetAsReady = null;
            }
            if (CanShowRouteSegments && distanceToSegmentStart < SegmentReadySetDistance && distanceToSegmentStart > 0)
            {
                double speed = realRider.Speed;
                // Example: 120 left at speed 8 gives 15; a stopped rider yields float.MaxValue.
                float secondsToSegmentStart = speed > 0 ? (float)(distanceToSegmentStart / speed) : float.MaxValue;
                ApproachingSegmentApproxDuration?.Invoke(secondsToSegmentStart);
            }

            // Respawns riders only when the ready list is empty and the segment has efforts, for
            // instance after UpdateSegmentsEfforts filled it in.
            if (!segmentRiders.IsNullOrEmpty() || segment.Efforts.IsNullOrEmpty())
                return;

            SetSegmentReady(segment);

            OnApproachingSegment?.Invoke(segment);
            nextSegmentIdSetAsReady = null;
        }

        /// <summary>
        /// A segment starts only if it was ready and is not active yet; its riders then run under
        /// segment control from the current training time.
        /// </summary>
        private void HandleSegmentStart(RouteSegment segment)
        {
            if (!CanShowRouteSegments)
            {
                TryTerminateSegment(segment);
                return;
            }

            string segmentId = segment.Id;
            if (activeSegments.ContainsKey(segmentId))
                return;

            if (!readySegmentsRiders.TryGetValue(segmentId, out var segmentRiders))
                return;

            var activeSegment = new ActiveRouteSegment(segment, training);
            activeSegments[segmentId] = activeSegment;
            activeSegmentsOrder.Add(segmentId);
            nextSegmentIdSetAsReady = null;

            foreach (var rider in segmentRiders)
            {
                if (rider == null || rider.SegmentId != segmentId)
                    continue;

                rider.TotalTimeAtSegmentStart = training.TotalTime;
                rider.ControlledBySegment = true;
                rider.HiddenInRiderListViews = !CanShowRouteSegmentRiders;
            }

            OnSegmentStarted?.Invoke(activeSegment);
            // The ready entry is dropped after the start event, so IsSegmentReady is false from
            // the next update on.
            readySegmentsRiders.Remove(segmentId);

            if (Debug)
                Log.Info("[RRS] Segment (ID: {SegmentId}) has been started", segmentId);
        }

        /// <summary>
        /// Hides the segment's riders but leaves them running; they are terminated later by the
        /// distance rules in HandleSegmentTerminating and UpdateExistingSegmentRiders.
        /// </summary>
        private void HandleSegmentFinish(RouteSegment segment)
        {
            if (activeSegments.Count == 0)
                return;

            string segmentId = segment.Id;
            if (!activeSegments.TryGetValue(segmentId, out var activeSegment))
                return;

            foreach (var rider in training.SegmentRiders.Values)
            {
                if (rider.SegmentId != segmentId)
                    continue;

                rider.HiddenInRiderListViews = true;
            }

            RouteSegmentResult completedSegment = CompleteSegment(segment, activeSegment, training.MainRider);
            if (Debug)
                Log.Info("[RRS] Segment (ID: {SegmentId}) has been finished successfully", segmentId);
            // The training gets the full completed list, not just this result.
            training.UpdateSegmentResult(completedSegments);

            OnSegmentFinished?.Invoke(segment, completedSegment);
            activeSegments.Remove(segmentId);
            activeSegmentsOrder.Remove(segmentId);
        }

        /// <summary>
        /// Does nothing unless the segment is active; otherwise terminates its riders and drops the
        /// active state.
        /// </summary>
        private void HandleSegmentCanceled(RouteSegment segment)
        {
            if (activeSegments.Count == 0)
                return;

            string segmentId = segment.Id;
            if (!activeSegments.ContainsKey(segmentId))
                return;

            TryTerminateRiders(segmentId);
            activeSegments.Remove(segmentId);
            activeSegmentsOrder.Remove(segmentId);

            if (Debug)
                Log.Info("[RRS] Segment (ID: {SegmentId}) has been canceled, cause: rider's unexpected behaviour", segmentId);
        }

        private void HandleSegmentTerminating(RouteSegment segment)
        {
            // Example: main rider at 1200 and segment rider at 1180 gives 1200 - 15 = 1185 >=
            // 1180, so that rider is terminated.
            TryTerminateRiders(segment.Id, rider => training.MainRider.LapDistance - TerminationDistanceBehindMainRider >= rider.LapDistance);
        }

        /// <summary>
        /// The returned result is always the new one, but it is stored only when there was no
        /// earlier result or the earlier one does not compare lower.
        /// </summary>
        private RouteSegmentResult CompleteSegment(RouteSegment segment, ActiveRouteSegment activeSegment, IRouteRider routeRider)
        {
            RouteSegmentResult processedResult = new RouteSegmentResult(segment, activeSegment, routeRider);

            RouteSegmentResult existingResult = completedSegments.FirstOrDefault(s => s.Segment.Id == segment.Id);
            if (existingResult != null)
            {
                if (existingResult.CompareTo(processedResult) < 0)
                    return processedResult;

                completedSegments.Remove(existingResult);
            }
            completedSegments.Add(processedResult);
            return processedResult;
        }

        private void CheckSegmentsValidity()
        {
            CanShowRouteSegments = GetSegmentsAbilityToShow();
        }

        private void OnRealityLevelChange()
        {
            CheckSegmentsValidity();
        }

        private void OnRouteDistanceModified(RouteDistanceModifiedData data)
        {
            CheckSegmentsValidity();
        }

        private void TerminateReadyOrActiveSegments()
        {
            // Cancels and unsets every segment; OnSegmentAbort fires even when nothing was ready
            // or active.
            segments.ForEach(TryTerminateSegment);
            nextSegmentIdSetAsReady = null;
            OnSegmentAbort?.Invoke();
        }

        private void TryTerminateSegment(RouteSegment segment)
        {
            HandleSegmentCanceled(segment);
            UnsetSegmentReady(segment);
        }

        /// <summary>
        /// With no id it matches riders of every segment; with no condition it terminates every
        /// matched rider.
        /// </summary>
        private void TryTerminateRiders(string segmentId = null, Func<SegmentRider, bool> removalCondition = null)
        {
            foreach (var rider in training.SegmentRiders.Values)
            {
                if (segmentId != null && rider.SegmentId != segmentId)
                    continue;

                if (removalCondition == null)
                    rider.Terminate();
                else if (removalCondition.Invoke(rider))
                    rider.Terminate();
            }
        }

        private void RemoveTerminatedSegmentRiders()
        {
            var segmentRiders = training.SegmentRiders;
            if (segmentRiders.Count == 0)
                return;

            // Ids are copied to a list first so the training's rider dictionary is not changed
            // while it is enumerated.
            var riderIdsToBeRemoved = segmentRiders.Values.Where(r => r.ShouldBeTerminated).Select(r => r.Id).ToList();
            if (riderIdsToBeRemoved.Count == 0)
                return;

            foreach (int id in riderIdsToBeRemoved)
                training.RemoveSegmentRider(id);
        }

        #region HANDLERS

        void IHandle<UserSettingsRemoteChangedMessage>.Handle(UserSettingsRemoteChangedMessage message)
        {
            if (message?.Data == null)
            {
                return;
            }

            // The remote setting can switch segments back on as well as off.
            areRouteSegmentsEnabled = message.Data.RouteSegmentsEnabled;
            CanShowRouteSegments = GetSegmentsAbilityToShow();
        }

        void IHandle<UserBannedMessage>.Handle(UserBannedMessage message)
        {
            // Only bans of the main rider that carry a uid matter here.
            if (message == null || string.IsNullOrEmpty(message.FirebaseUid) || !message.IsMainRider)
                return;

            // With this flag set, a ban leaves segments available.
            if (featureFlagManager.GetBool(FeatureFlag.DisableAnticheatSupport))
                return;

            areRouteSegmentsEnabled = false;
            CanShowRouteSegments = GetSegmentsAbilityToShow();
        }

        #endregion
    }
}
