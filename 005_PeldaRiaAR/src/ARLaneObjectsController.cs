/*
 * Lays rider objects out across lanes each frame so riders close together along the route spread
 * sideways instead of overlapping, and moves them aside when they come near the camera.
 * UpdateObjects first advances the optional visibility tester, then runs the base update, then
 * DetectRidersCollisions. That method collects the riders inside the visible distance window,
 * sorts them, gives each a lane, and then works out lean, sideways base offsets and camera
 * avoidance. collisionList is rebuilt every frame and read by GetLane, so lane results depend on
 * that sort order. RiderCountInStartRow is set in Start and is a divisor in GetModelRouteDistance.
 */
using PeldaRia.AR.Objects;
using PeldaRia.AR.VisibilityTesting;
using PeldaRia.Maths;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PeldaRia.AR
{
    public abstract class ARLaneObjectsController : ARObjectsController
    {
        /// <summary>
        /// Besides serving as the side margin, this value times 400 (200 m) sets the route span
        /// over which start-grid offsets and the reduced overtaking threshold fade out.
        /// </summary>
        public const float DefaultRouteSideMargin = .5f;
        /// <summary>
        /// Sideways metres per lane unit; also the divisor that turns route width into riders per
        /// start row.
        /// </summary>
        protected const float LaneWidth = .7f;
        protected const float AlphaLaneWidth = .5f;
        protected const float DestroyLaneWidth = .15f;

        /// <summary>
        /// Start grid: rows are 2.2 m apart along the route, and each rider gets a fixed random
        /// jitter of up to ±.4 m along the route and ±.15 m sideways.
        /// </summary>
        const float StartRowsGap = 2.2f;
        const float StartRowsRandomDistance = .4f;
        const float StartRowsRandomWidth = .15f;

        /// <summary>
        /// With start order on, the overtaking threshold begins at 1.33 m at route distance 0 and
        /// lerps up to OvertakingThreshold by 200 m.
        /// </summary>
        const float MinCollisionDistance = 1.33f;
        /// <summary>
        /// Formation riders collide fully within 1.8 m and not at all beyond 2.5 m. Against
        /// non-formation riders the 2.5 m grows by the closing speed times the 1 s reaction time,
        /// capped at 4 m.
        /// </summary>
        const float FormationFullCollisionDistance = 1.8f;
        const float FormationCollisionThreshold = 2.5f;
        const float FormationReactionTime = 1f;
        const float MaxFormationCollisionThreshold = 4f;

        /// <summary>
        /// Riders by integer key, exposed read-only through ArRiders.
        /// </summary>
        protected readonly Dictionary<int, ARLaneObject> riderObjects = new Dictionary<int, ARLaneObject>();
        /// <summary>
        /// Jitter is cached per start position so it is drawn once and stays stable across frames.
        /// </summary>
        readonly Dictionary<int, Vector2> randomizedStartOffsets = new Dictionary<int, Vector2>();

        /// <summary>
        /// Reused buffer of this frame's visible riders, kept in lane/distance order while lanes
        /// are assigned.
        /// </summary>
        readonly List<ARLaneObject> collisionList = new List<ARLaneObject>();
        ARVisibilityTester visibilityTester;

        public float OvertakingThreshold { get; set; } = 5f; // In meters

        public bool AllowStartOrder { get; set; }
        protected int RiderCountInStartRow { get; private set; }
        public bool NearViewMode { get; set; }
        public int FollowedRiderId { get; set; }

        public float ModelRouteDistanceOffset { get; set; }

        public IReadOnlyDictionary<int, ARLaneObject> ArRiders { get { return riderObjects; } }

        /// <summary>
        /// With a route, the total usable width at frame 100 gives the row size. For example, 3 m
        /// left + 3.3 m right = 6.3 m / .7 gives 9 riders per row. Without a route both offsets are
        /// 0, and Max gives 1.
        /// </summary>
        protected virtual void Start()
        {
            // Calculate our riders count in a start row from complete width with [0, 100] range
            const float distance = 100f;
            var delta = GetRouteLeftOffset(distance) + GetRouteRightOffset(distance);
            RiderCountInStartRow = Mathf.Max(1, Mathf.CeilToInt(delta / LaneWidth));
        }

        protected override void UpdateObjects(float videoFrame, float visibilityRear, float visibilityFront)
        {
            // The tester is treated as paused when playback speed is 0, and it receives a lap
            // length only on multi-lap routes.
            if (visibilityTester is not null)
            {
                visibilityTester.Update(
                    CameraDistance,
                    MaxVisibleDistance,
                    IsMultilap ? (double?)lapLength : null,
                    videoPlayer.PlaybackSpeed == 0);
            }

            base.UpdateObjects(videoFrame, visibilityRear, visibilityFront);

            // Lane layout needs route offsets and video sync, so it is skipped entirely without
            // them.
            if (Route is null || videoSync is null)
                return;

            DetectRidersCollisions(CameraDistance);
        }

        void DetectRidersCollisions(float cameraDistance)
        {
            var minD = MinVisibleDistance;
            var maxD = MaxVisibleDistance;

            // Collect visible objects
            collisionList.Clear();
            // Riders at the finish are left out, so they keep their last lane and offsets.
            foreach (var o in riderObjects.Values.Where(o => !o.IsAtFinish))
            {
                if (o.Distance >= minD && o.Distance <= maxD)
                {
                    collisionList.Add(o);
                    o.DistanceSort = o.Distance;
                    continue;
                }
                // On multi-lap routes a rider a lap ahead or behind can still fall inside the
                // window. For example, with lapLength 1000 and window 950–1050, a rider at 20
                // sorts as 1020. Only DistanceSort is shifted; Distance is left as is.
                if (!IsMultilap)
                    continue;

                if (o.Distance + lapLength >= minD && o.Distance + lapLength <= maxD)
                {
                    collisionList.Add(o);
                    o.DistanceSort = o.Distance + (float)lapLength;
                    continue;
                }

                if (o.Distance - lapLength >= minD && o.Distance - lapLength <= maxD)
                {
                    collisionList.Add(o);
                    o.DistanceSort = o.Distance - (float)lapLength;
                }
            }

            foreach (var item in collisionList)
            {
                // Within the first 200 m of the route, Distance is replaced by the start-grid
                // model distance, so the grid staggering feeds into sorting and collision.
                if (item.RouteDistance < DefaultRouteSideMargin * 400f)
                {
                    item.Distance = GetModelRouteDistance(item.StartPosition, item.RouteDistance);
                    item.DistanceSort = item.Distance;
                }
            }

            // Sorted list by lane, distance desc
            collisionList.Sort((r1, r2) =>
            {
                int comparison = r1.Lane.CompareTo(r2.Lane);
                if (comparison == 0)
                    comparison = r2.DistanceSort.CompareTo(r1.DistanceSort);
                return comparison;
            });

            var deltaTime = Time.deltaTime;
            for (var i = 0; i < collisionList.Count; i++)
            {
                var ro = collisionList[i];
                var oldLane = ro.Lane;
                // Formation riders start from their own formation lane; others are pushed up from
                // lane 0 by whoever is close.
                var lane = ro.HoldsFormationLane ? GetFormationLane(ro, i) : GetLane(ro.RouteDistance, ro.DistanceSort, i);
                // While LaneWidth is 0 the computed lane is taken as is; once the layout loop
                // below has set it, lane change per frame is capped. At speed 10, log base 1.1 of
                // 15 ≈ 28.4, so at deltaTime .016 a rider moves at most ≈.009 lanes down or ≈.014
                // up per frame.
                if (ro.LaneWidth != 0)
                {
                    var d = 0.02f * deltaTime * Mathf.Log(ro.Speed + 5, 1.1f);
                    lane = Mathf.Clamp(lane, oldLane - d, oldLane + d * 1.5f);

                    // Stored in lanes per second; the lean calculation reads it.
                    var dLane = (lane - oldLane) / deltaTime;
                    ro.DeltaLane = dLane;
                }
                ro.Lane = lane;
            }

            // This runs over all riders, not only the visible ones, so hidden riders' lean still
            // settles.
            CalculateOvertakingParameters();

            foreach (var rObject in collisionList)
            {
                rObject.LaneWidth = LaneWidth;
                // The base offset is taken from the side the route keeps to. The sideways start
                // jitter fades from full at distance 0 to nothing at 200 m; Lerp clamps, so beyond
                // that it stays 0.
                var baseOffset = Route.LeftHanded
                    ? GetRouteLeftOffset(rObject.Frame)
                    : GetRouteRightOffset(rObject.Frame);
                var startOffset = Mathf.Lerp(GetStartOffset(rObject.StartPosition).x, 0, rObject.Distance / (DefaultRouteSideMargin * 400f));
                rObject.BaseOffset = baseOffset + startOffset;
            }

            // This must come after the base offsets are set, because avoidance reads BaseOffset.
            CalculateCameraAvoidance(cameraDistance);
        }

        void CalculateCameraAvoidance(float cameraDistance)
        {
            // With a panorama selected, LaneCamera values are left untouched.
            if (SelectedPanorama != null)
                return;

            var deltaTime = Time.deltaTime;
            for (var i = 0; i < collisionList.Count; i++)
            {
                var laneObject = collisionList[i];

                if (cameraDistance <= 0)
                {
                    laneObject.LaneCamera = 0;
                }
                else
                {
                    var isFollowed = laneObject.StartPosition == FollowedRiderId;
                    var dif = Math.Abs(laneObject.Distance - cameraDistance);
                    // A rider farther than 4 m from the camera (5.5 m for non-followed riders in
                    // near view) has its LaneCamera eased back toward 0 at one lane per second.
                    var minSide = 4f;
                    if (NearViewMode && !isFollowed)
                        minSide = 5.5f;
                    if (dif > minSide)
                    {
                        if (laneObject.LaneCamera > 0)
                            laneObject.LaneCamera = Mathf.Max(0, laneObject.LaneCamera - deltaTime);
                        else if (laneObject.LaneCamera < 0)
                            laneObject.LaneCamera = Mathf.Min(0, laneObject.LaneCamera + deltaTime);
                    }
                    else
                    {
                        var near = VTMath.Lerp(0, 1, minSide, 0, dif);
                        // The rider's sideways position in metres relative to the base offset; its
                        // sign picks the dodge side when none is chosen yet.
                        var outerLane = laneObject.Lane * laneObject.LaneWidth - laneObject.BaseOffset;
                        var width = .75f;
                        if (NearViewMode && !isFollowed)
                        {
                            outerLane += width / 2;
                            width *= 1.5f;
                        }

                        // Once LaneCamera is nonzero its sign fixes the side, so a rider does not
                        // flip sides while passing the camera. float.Epsilon below keeps
                        // LaneCamera nonzero so that choice persists.
                        var isToLeft = false;
                        if (laneObject.LaneCamera < 0)
                            isToLeft = true;
                        else if (laneObject.LaneCamera > 0)
                            isToLeft = false;
                        else
                            isToLeft = outerLane < 0;

                        var dLane1 = (-outerLane - near * width) / laneObject.LaneWidth;
                        var dLane2 = (near * width - outerLane) / laneObject.LaneWidth;
                        // In near view the followed rider always goes to the negative side, moving
                        // further out at most one lane per second but returning without limit.
                        if (NearViewMode && isFollowed)
                        {
                            var back = Mathf.Max(dLane1 - laneObject.LaneCamera, -1 * deltaTime);
                            laneObject.LaneCamera = Mathf.Min(laneObject.LaneCamera + back, 0.0f - float.Epsilon);
                        }
                        else if (isToLeft)
                        {
                            laneObject.LaneCamera = Mathf.Min(dLane1, 0.0f - float.Epsilon);
                        }
                        else
                        {
                            laneObject.LaneCamera = Mathf.Max(dLane2, 0.0f + float.Epsilon);
                        }
                    }
                }
            }
        }

        void CalculateOvertakingParameters()
        {
            var deltaTime = Time.deltaTime;
            foreach (var rObject in riderObjects.Values)
            {
                var dDist = rObject.Speed * deltaTime;
                // A stationary rider gets no lean at all.
                if (dDist == 0)
                {
                    rObject.Curvature = 0;
                    rObject.LaneChangingDirection = 0;
                }
                else
                {
                    // Sideways metres moved this frame, sign flipped on left-handed routes. It is
                    // zeroed while dodging the camera, so camera avoidance does not make riders
                    // lean.
                    var dLaneUp = (Route.LeftHanded ? -1 : 1) * rObject.DeltaLane * rObject.LaneWidth * deltaTime;
                    if (rObject.LaneCamera != 0)
                        dLaneUp = 0;
                    var curvature = 0f;
                    // Curvature is only produced for forward motion; the lane-change angle is
                    // still computed for negative speed.
                    if (dDist > 0)
                    {
                        var angle = Mathf.Atan(dLaneUp / dDist);
                        // N.B.: Speed-dependent intensity multiplier
                        var speedIntensity = VTMath.Lerp(0, 3, 20, 1, rObject.Speed);
                        curvature = .04f * speedIntensity * angle;
                    }
                    UpdateRiderCurvature(rObject, curvature, deltaTime);

                    var angleDirection = -Mathf.Atan(dLaneUp / dDist) * Mathf.Rad2Deg;
                    UpdateLaneChangingDirection(rObject, angleDirection, deltaTime);
                }
            }
        }

        protected void UpdateRiderCurvature(ARLaneObject laneObject, float curvature, float deltaTime)
        {
            const float lerpSpeed = 6f;

            // Exponential smoothing toward the target at rate 6 per second; Mathf.Lerp clamps t,
            // so a long frame jumps straight to the target.
            laneObject.Curvature = Mathf.Lerp(laneObject.Curvature, curvature, lerpSpeed * deltaTime);
        }

        protected void UpdateLaneChangingDirection(ARLaneObject laneObject, float angle, float deltaTime)
        {
            const float maxLeanSpeed = 10f;

            var deltaMax = maxLeanSpeed * deltaTime;
            // The lean angle in degrees may change by at most 10 degrees per second.
            laneObject.LaneChangingDirection = Mathf.Clamp(angle, laneObject.LaneChangingDirection - deltaMax, laneObject.LaneChangingDirection + deltaMax);
        }

        /// <summary>
        /// Scans backward from just before index count. Each nearby rider raises the result to at
        /// least its lane plus its collision weight; for example, a rider at lane 0 fully within
        /// range gives lane 1. The scan stops once a rider sits more than one lane below the
        /// result, because it relies on lane order in the list. A count of -1 means the whole list.
        /// </summary>
        protected float GetLane(float routeDistance, float modelDistance, int count = -1)
        {
            if (count == -1)
                count = collisionList.Count;
            var threshold = GetOvertakingThreshold(routeDistance);
            var lane = 0f;
            for (var j = count - 1; j >= 0; j--)
            {
                var rObject = collisionList[j];
                if (rObject.Lane + 1 < lane)
                    break;
                var collisionParameter = GetCollisionParameter(modelDistance, rObject.DistanceSort, threshold);
                if (collisionParameter > 0)
                    lane = Mathf.Max(rObject.Lane + collisionParameter, lane);
            }
            return lane;
        }

        float GetFormationLane(ARLaneObject rider, int count)
        {
            var lane = rider.FormationLane;
            for (var j = count - 1; j >= 0; j--)
            {
                var rObject = collisionList[j];
                if (rObject.Lane + 1 < lane)
                    break;
                // Riders assigned to a higher formation lane never push this rider.
                if (rObject.FormationLane > rider.FormationLane)
                    continue;

                var threshold = FormationCollisionThreshold;
                if (!rObject.HoldsFormationLane)
                {
                    // Closing speed of the rider behind onto the one ahead. For example, 1 m/s
                    // widens 2.5 m to 3.5 m, and 1.5 m/s or more hits the 4 m cap.
                    var speedDif = rider.DistanceSort >= rObject.DistanceSort ? rObject.Speed - rider.Speed : rider.Speed - rObject.Speed;
                    threshold = Mathf.Min(threshold + Mathf.Max(0, speedDif) * FormationReactionTime, MaxFormationCollisionThreshold);
                }
                var collisionParameter = GetCollisionParameter(rider.DistanceSort, rObject.DistanceSort, threshold, FormationFullCollisionDistance);
                if (collisionParameter > 0)
                    lane = Mathf.Max(rObject.Lane + collisionParameter, lane);
            }
            return lane;
        }

        protected float GetOvertakingThreshold(float routeDistance)
        {
            var threshold = OvertakingThreshold;
            // Example: with threshold 5 at 100 m, 1.33 + (5 − 1.33) × .5 ≈ 3.17 m.
            if (AllowStartOrder && routeDistance < DefaultRouteSideMargin * 400f)
                threshold = Mathf.Lerp(MinCollisionDistance, threshold, routeDistance / (DefaultRouteSideMargin * 400f));
            return threshold;
        }

        Vector2 GetStartOffset(int atIndex)
        {
            if (!randomizedStartOffsets.TryGetValue(atIndex, out var result))
            {
                var randomX = UnityEngine.Random.Range(-StartRowsRandomWidth, StartRowsRandomWidth);
                var randomY = UnityEngine.Random.Range(-StartRowsRandomDistance, StartRowsRandomDistance);
                result = new Vector2(randomX, randomY);
                randomizedStartOffsets.Add(atIndex, result);
            }
            return result;
        }

        /// <summary>
        /// Start positions are 1-based. With 9 riders per row, position 12 is in row 11/9 = 1,
        /// offset 2.2 m plus its jitter. At 100 m this is halved, and from 200 m on only
        /// ModelRouteDistanceOffset is added.
        /// </summary>
        public float GetModelRouteDistance(int startPosition, float routeDistance)
        {
            // Apply start offset
            if (AllowStartOrder && routeDistance < DefaultRouteSideMargin * 400f)
            {
                var rowIndex = (startPosition - 1) / RiderCountInStartRow;
                var startOffset = rowIndex * StartRowsGap + GetStartOffset(startPosition).y;
                startOffset = Mathf.Lerp(startOffset, 0, routeDistance / (DefaultRouteSideMargin * 400f));
                return routeDistance + startOffset + ModelRouteDistanceOffset;
            }
            return routeDistance + ModelRouteDistanceOffset;
        }

        /// <summary>
        /// Symmetric in argument order: 1 within minDistance, 0 beyond maxDistance, and a
        /// VTMath.SmoothStep blend between.
        /// </summary>
        protected static float GetCollisionParameter(float distSource, float distOther, float maxDistance, float minDistance = 1f)
        {
            var dif = distSource - distOther;
            if (dif < 0)
                dif = -dif;

            if (dif < minDistance)
                return 1;
            if (dif > maxDistance)
                return 0;

            return VTMath.SmoothStep(minDistance, 1, maxDistance, 0, dif);
        }

        /// <summary>
        /// Usable half-width on the left, inside the margin; 0 when there is no route.
        /// </summary>
        public float GetRouteLeftOffset(float frame)
        {
            if (Route == null)
                return 0;
            return Route.GetLeftSideOffset(frame) - RouteSideMargin;
        }

        public float GetRouteRightOffset(float frame)
        {
            if (Route == null)
                return 0;
            return Route.GetRightSideOffset(frame) - RouteSideMargin;
        }

        /// <summary>
        /// The side margin applies only to routes above version 1.
        /// </summary>
        public float RouteSideMargin => Route == null || Route.Version <= 1 ? 0f : DefaultRouteSideMargin;

        public bool VisibilityTestingAvailable => Route != null && videoSync != null && videoPlayer != null;
        public bool VisibilityTestingEnabled => visibilityTester is not null;

        /// <summary>
        /// Repeated calls do nothing. The factory adds each tester rider to arObjects so the base
        /// update drives it, and DisableVisibilityTesting removes them again before destroying the
        /// tester.
        /// </summary>
        public void EnableVisibilityTesting()
        {
            if (VisibilityTestingEnabled)
                return;

            if (!VisibilityTestingAvailable)
                return;

            visibilityTester = new ARVisibilityTester(this, LaneWidth, () =>
            {
                var rider = CreateVisibilityTestRider();
                arObjects.Add(rider);
                return rider;
            });
        }
        public void DisableVisibilityTesting()
        {
            if (!VisibilityTestingEnabled)
                return;

            foreach (var rider in visibilityTester.Riders)
                arObjects.Remove(rider);
            visibilityTester.Destroy();

            visibilityTester = null;
        }

        /// <summary>
        /// The test rider is parented here, placed at the default position and put on the AR layer,
        /// and gets this controller's route, sync and player.
        /// </summary>
        protected virtual RiderRenderer CreateVisibilityTestRider()
        {
            var insatantiateObject = Instantiate(BikerMalePrefab);
            var rider = insatantiateObject.AddComponent<RiderRenderer>();
            rider.Initialize(true, true, false, false);
            insatantiateObject.transform.parent = transform;
            insatantiateObject.transform.position = ARObjectsController.DefaultObjectPosition;
            insatantiateObject.layer = ARObject.Layer;
            rider.Route = Route;
            rider.VideoSync = videoSync;
            rider.VideoPlayer = videoPlayer;
            return rider;
        }
    }
}
