/*
 * Places an AR object in a lane beside the camera or main rider path and tilts it to follow the
 * route's side offsets. UpdateTransform shifts the frame by FrameIndexDistanceCorrection and
 * computes a signed sideways lane offset. When the route has trajectory vertical offsets, it also
 * samples the route slightly ahead and behind to get a height, a pitch and a yaw. Visibility from
 * the base class is scaled by LaneVisibility.
 */
using UnityEngine;

namespace PeldaRia.AR
{
    public class ARLaneObject : ARObject
    {
        /// <summary>
        /// Sentinel for no formation lane; HoldsFormationLane is true only for values of zero and
        /// above.
        /// </summary>
        public const float NoFormationLane = -1;

        public int StartPosition { get; set; }
        public bool IsAtFinish { get; set; }
        public float RouteDistance { get; set; }
        public float Lane { get; set; }
        public float FormationLane { get; set; } = NoFormationLane;
        public bool HoldsFormationLane => FormationLane >= 0;
        public float BaseOffset { get; set; }
        public float DeltaLane { get; set; }
        public float LaneWidth { get; set; }
        public float Speed { get; set; }
        public float Curvature { get; set; }
        public float LaneChangingDirection { get; set; }
        public float LaneCamera { get; set; }
        public float DistanceSort { get; set; }
        public float FrameIndexDistanceCorrection { get; set; }
        public float LaneVisibility = 1;

        public Vector3 Lean;
        public Vector3 FutureLean;

        /// <summary>
        /// Clears lane placement state, while RouteDistance, Speed, BaseOffset, IsAtFinish and
        /// LaneVisibility keep their values.
        /// </summary>
        public void ResetCollisionDetectionParameters()
        {
            StartPosition = 0;
            Lane = 0;
            FormationLane = NoFormationLane;
            DeltaLane = 0;
            LaneWidth = 0;
            LaneCamera = 0;
            DistanceSort = 0;
            Curvature = 0;
            LaneChangingDirection = 0;
        }

        public override void UpdateTransform()
        {
            var frm = frame - FrameIndexDistanceCorrection;
            var camRot = GetCameraRotation(frm);

            var h = route.LeftHanded ? -1.0f : 1.0f;
            var riderVerticalOffset = 0.0f;
            var laneVerticalAngle = Quaternion.identity;
            var laneHorizontalAngle = Quaternion.identity;
            // Example: BaseOffset 0, LaneWidth 1.5, Lane 2 and LaneCamera 0 give -3, or 3 on a
            // left-handed route.
            var laneOffsetInAWorld = h * (BaseOffset - LaneWidth * (Lane + LaneCamera));

            if (route.HasTrajectoryVerticalOffsets)
            {
                var distance = Distance;
                float v;
                // v is how many video frames one distance unit spans; at distance 1 or less it
                // looks one unit ahead instead of behind, keeping the other sample at a
                // non-negative distance.
                if (distance > 1)
                {
                    var vf = videoSync.GetVideoFrameAtDistance(distance);
                    v = Mathf.Abs(videoSync.GetVideoFrameAtDistance(distance - 1) - vf);
                }
                else
                {
                    var vf = videoSync.GetVideoFrameAtDistance(distance);
                    v = Mathf.Abs(videoSync.GetVideoFrameAtDistance(distance + 1) - vf);
                }

                // Sample points lie 0.56v frames ahead and 0.5v frames behind; the divisor 1.06
                // turns these into weights of about 0.47 for the forward height and 0.53 for the
                // backward one.
                float forwardWorldTimepointDelta = 0.56f;
                float backwardWorldTimepointDelta = 0.5f;
                float worldTimepointsDevisor = forwardWorldTimepointDelta + backwardWorldTimepointDelta;
                float inverseBackwardWorldTimepointDelta = backwardWorldTimepointDelta / worldTimepointsDevisor;
                float inverseForwardWorldTimepointDelta = forwardWorldTimepointDelta / worldTimepointsDevisor;

                float positiveOffsetTimepoint = frm + forwardWorldTimepointDelta * v;
                float negativeOffsetTimepoint = frm - backwardWorldTimepointDelta * v;

                var forwardLeftSideOffset = route.GetLeftSideOffset(positiveOffsetTimepoint);
                var forwardRightSideOffset = route.GetRightSideOffset(positiveOffsetTimepoint);
                // Ratio of the lane's position across the full side-to-side width: an offset of -1
                // with both sides at 4 gives 3 / 8 = 0.375.
                var forwardLaneRatio = (laneOffsetInAWorld + forwardLeftSideOffset) /
                                       (forwardLeftSideOffset + forwardRightSideOffset);

                var backwardLeftSideOffset = route.GetLeftSideOffset(negativeOffsetTimepoint);
                var backwardRightSideOffset = route.GetRightSideOffset(negativeOffsetTimepoint);
                var backwardLaneRatio = (laneOffsetInAWorld + backwardLeftSideOffset) /
                                        (backwardLeftSideOffset + backwardRightSideOffset);

                var forwardVerticalOffset = route.GetRiderVerticalOffset(positiveOffsetTimepoint, forwardLaneRatio);
                var backwardVerticalOffset = route.GetRiderVerticalOffset(negativeOffsetTimepoint, backwardLaneRatio);
                // Pitch comes from the height change over the 1.06v-frame span between the two
                // samples.
                var verticalAngle = Mathf.Atan2(backwardVerticalOffset - forwardVerticalOffset, worldTimepointsDevisor * v);

                riderVerticalOffset =
                    forwardVerticalOffset * inverseBackwardWorldTimepointDelta + backwardVerticalOffset * inverseForwardWorldTimepointDelta;
                laneVerticalAngle = Quaternion.AngleAxis(verticalAngle * Mathf.Rad2Deg, Vector3.right);

                var rightSideOffsetDelta = (forwardRightSideOffset - backwardRightSideOffset);
                var horizontalAngleBase = worldTimepointsDevisor;
                // Yaw uses the change in right side offset over a fixed base of 1.06, which is not
                // scaled by v.
                var horizontalAngle = Mathf.Atan2(rightSideOffsetDelta, horizontalAngleBase) * Mathf.Rad2Deg;
                laneHorizontalAngle = Quaternion.Euler(0, horizontalAngle, 0);
            }

            Vector3 position;
            if (route.HasMainRiderTrajectory)
            {
                position = GetMainRiderPosition(frm);
            }
            else
            {
                position = GetFilteredCameraPosition(frm);
            }

            // Vector3.left times the negated offset equals Vector3.right times the offset, so a
            // positive offset moves the object right in camera space.
            var translation = Vector3.left * -laneOffsetInAWorld;
            transform.position = position + camRot * (translation + PositionOffset) + Vector3.up * riderVerticalOffset;
            // Rotations compose as camera, then RotationOffset, Lean, yaw and pitch, so yaw and
            // pitch act in the object's leaned frame.
            transform.rotation = camRot * Quaternion.Euler(RotationOffset) * Quaternion.Euler(Lean) * laneHorizontalAngle
                                 * laneVerticalAngle;

            transform.localScale = Scale;
        }

        protected override float GetVisibilityParameter(float objectFrame, float videoFrame, float visibilityRear,
            float visibilityFront, float deltaVisibility)
        {
            // LaneVisibility is clamped to 0..1 first: 0.5 halves the base visibility and 2 leaves
            // it unchanged.
            return base.GetVisibilityParameter(objectFrame, videoFrame, visibilityRear, visibilityFront,
                       deltaVisibility)
                   * Mathf.Clamp01(LaneVisibility);
        }
    }
}
