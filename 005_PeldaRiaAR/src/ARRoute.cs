/*
 * Holds one recorded camera route for an AR overlay as per-frame arrays and answers lookups at
 * fractional frames or distances. LoadData, also called by the data constructor, converts an
 * ARRouteData into Unity vectors and quaternions. It then derives the remaining arrays in a fixed
 * order: filtered camera positions, cumulative FrameDistances, trajectory orientations, per-frame
 * rider vertical offsets for version 2 and later, and finally signed turn curvatures. Most getters
 * clamp the frame to the array ends and blend the two samples around it, while keyed data such as
 * lighting, side offsets and shadows is searched by key and blended. ToARRouteData writes the
 * state back into an ARRouteData.
 */
using PeldaRia.Maths;
using System;
using System.Linq;
using UnityEngine;

namespace PeldaRia.AR
{
    /// <summary>
    /// Per-frame arrays share the frame numbering of CameraPositions, whose length defines
    /// FrameCount. Getters that clamp against FrameCount assume their array is at least that long.
    /// </summary>
    public class ARRoute
    {
        /// <summary>
        /// LoadData replaces a stored 0 with 1, so a loaded route never has a zero scale, and
        /// ToARRouteData applies the same rule when writing.
        /// </summary>
        public float RiderScale { get; set; } = 1f;

        public float RouteMargin { get; private set; } = 2.0f;

        /// <summary>
        /// Per-frame integer read by GetVisibilityAt and GetVisibility. GetVisibleSlamSegments adds
        /// it to a frame number, and TestForInvalidTrajectorySegments skips curvature checks on
        /// frames whose value exceeds 1.
        /// </summary>
        public int[] Visibility { get; set; }

        public Vector3[] CameraPositions { get; set; }

        //MainRidertTrajectory can be missing in UGC routes, so use HasMainRiderTrajectory to check before trying to read it
        public bool HasMainRiderTrajectory => MainRiderTrajectory != null;
        public Vector3[] MainRiderTrajectory { get; set; }

        /// <summary>
        /// Both arrays are filled only by ReadFromSimplifiedTrajectoryData, for version 2 and later
        /// with complete keyframe data, so check this before calling GetRiderVerticalOffset.
        /// </summary>
        public bool HasTrajectoryVerticalOffsets => LeftTrajectoryVerticalOffsets != null && RightTrajectoryVerticalOffsets != null;
        public float[] LeftTrajectoryVerticalOffsets { get; set; } //riders vertical offsets on left side of the road according the movement on given frame
        public float[] RightTrajectoryVerticalOffsets { get; set; } //riders vertical offsets on right side of the road according the movement on given frame
        public Vector3[] LeftTrajectoryPositions { get; set; }
        public Vector3[] RightTrajectoryPositions { get; set; }

        //CameraPositions that passed simple 3-sample low-pass filter
        public Vector3[] FilteredCameraPositions { get; set; }
        /// <summary>
        /// Cumulative path length along the raw CameraPositions, starting at 0. It never decreases,
        /// which lets GetFrameAtDistance binary-search it. Example: positions at x = 0, 1 and 3
        /// give 0, 1, 3.
        /// </summary>
        public double[] FrameDistances { get; set; }

        /// <summary>
        /// LoadData converts these from stored Euler angles in degrees, and ToARRouteData writes
        /// them back as eulerAngles.
        /// </summary>
        public Quaternion[] CameraRotations { get; set; }
        /// <summary>
        /// One look rotation per frame along the direction of travel, built by
        /// CreateTrajectoryOrientations or CreateTrajectoryOrientationsForUGC.
        /// </summary>
        public Quaternion[] TrajectoryOrientation { get; set; }

        //TrajectoryCurvatures is measured by 1/turnDiameter. Negative values mean a right turn, posive a left turn.
        public float[] TrajectoryCurvatures { get; set; }

        /// <summary>
        /// GetLightDirection scans these keys in order and picks the last one below its argument,
        /// so they need to be ascending; LightRotations holds the matching rotation at the same
        /// index.
        /// </summary>
        public float[] LightRotationFrames { get; set; }
        public Quaternion[] LightRotations { get; set; }

        /// <summary>
        /// Keys for GetShadowIntensity, scanned the same way as the light keys and paired index by
        /// index with ShadowIntensities.
        /// </summary>
        public float[] ShadowIntensityFrames { get; set; }
        public float[] ShadowIntensities { get; set; }

        /// <summary>
        /// Sorted keys for the binary search in GetLighting; Lightings[i] is the lighting at
        /// LightingFrames[i].
        /// </summary>
        public float[] LightingFrames;
        public ARLightingData[] Lightings;
        public bool HasLightings => LightingFrames != null && Lightings != null;


        /// <summary>
        /// Start frame of each segment in ascending order. A segment runs up to the next start, and
        /// the last one runs to FrameCount. ProjectionParameters is looked up by the same segment
        /// index.
        /// </summary>
        public int[] SlamSegments { get; set; }
        public CameraProjectionParameters[] ProjectionParameters { get; set; }


        /// <summary>
        /// Set from the version argument of LoadData. From 2 up, filtered positions are the raw
        /// ones, UGC orientations are built when a rider trajectory exists, and simplified
        /// trajectory data is read.
        /// </summary>
        public int Version { get; private set; }

        /// <summary>
        /// Swaps which side gets the near default offset and which gets the far one when no
        /// side-offset data is loaded.
        /// </summary>
        public bool LeftHanded
        {
            get;
            set;
        }

        //Difference frames between camera sequence and route bundle data
        public int VideoFrameOffset
        {
            get;
            set;
        }

        public float CameraHeight
        {
            get;
            set;
        }

        /// <summary>
        /// Ascending integer keys for the binary search in GetLeftSideOffset, paired index by index
        /// with LeftSideOffsets.
        /// </summary>
        public int[] LeftSideOffsetFrames;
        public float[] LeftSideOffsets;
        public bool HasLeftSideOffsets => LeftSideOffsetFrames != null && LeftSideOffsets != null;

        public int[] RightSideOffsetFrames;
        public float[] RightSideOffsets;
        public bool HasRightSideOffsets => RightSideOffsetFrames != null && RightSideOffsets != null;

        public bool RearMode;

        /// <summary>
        /// Width of the blend window centred on each SLAM segment boundary in
        /// GetCameraProjectionParameters; half of it falls on each side of the boundary.
        /// </summary>
        private const float ProjectionSmoothFrames = 30.0f;
        /// <summary>
        /// Offsets used when a side has no offset data. The near value goes to the left side when
        /// LeftHanded and to the right side otherwise.
        /// </summary>
        private const float DefaultNearSideOffset = 0.0f;
        private const float DefaultFarSideOffset = 4.0f;

        public ARRoute()
        {
        }

        public ARRoute(ARRouteData data, int version = 1)
        {
            LoadData(data, version);
        }

        /// <summary>
        /// Defined by CameraPositions alone; most getters clamp their other arrays against this
        /// count.
        /// </summary>
        public int FrameCount => CameraPositions.Length;

        /// <summary>
        /// Total path length, read from the last cumulative entry of FrameDistances.
        /// </summary>
        public double Lenght => FrameDistances[FrameCount - 1];

        private float DefaultLeftSideOffset
        {
            get { return LeftHanded ? DefaultNearSideOffset : DefaultFarSideOffset; }
        }

        private float DefaultRightSideOffset
        {
            get { return LeftHanded ? DefaultFarSideOffset : DefaultNearSideOffset; }
        }

        /// <summary>
        /// Returns 0 when no visibility data exists, and clamps out-of-range frames to the first or
        /// last entry instead of throwing.
        /// </summary>
        public int GetVisibilityAt(int frame)
        {
            if (Visibility == null || Visibility.Length == 0)
                return 0;
            if (frame <= 0)
                return Visibility[0];
            if (frame >= Visibility.Length)
                return Visibility[Visibility.Length - 1];
            return Visibility[frame];
        }

        /// <summary>
        /// Rounds the frame up to i and blends entries i-1 and i by the remaining fraction.
        /// Example: frame 2.3 gives i = 3 and t = 0.3. An exact frame 2.0 gives i = 2 and t = 1, so
        /// entry 2 comes back unchanged.
        /// </summary>
        public float GetVisibility(float frame)
        {
            if (Visibility == null || Visibility.Length == 0)
                return 0;

            int i = Convert.ToInt32(Math.Ceiling(frame));
            if (i <= 0)
                return Visibility[0];
            if (i >= Visibility.Length)
                return Visibility[Visibility.Length - 1];

            float t = frame - (i - 1);
            return Mathf.Lerp(Visibility[i - 1], Visibility[i], t);
        }

        /// <summary>
        /// Negative frames give the first position, and frames at or past FrameCount give the last.
        /// </summary>
        public Vector3 GetCameraPositionAt(int frame)
        {
            if (frame <= 0)
                return CameraPositions[0];
            if (frame >= FrameCount)
                return CameraPositions[CameraPositions.Length - 1];
            return CameraPositions[frame];
        }

        /// <summary>
        /// Same ceiling-and-blend scheme as GetVisibility. Frame 0.5 blends positions 0 and 1
        /// equally. Any frame at or below 0 returns the first position, and any frame whose ceiling
        /// reaches FrameCount returns the last.
        /// </summary>
        public Vector3 GetCameraPosition(float frame)
        {
            int i = Convert.ToInt32(Math.Ceiling(frame));
            if (i <= 0)
                return CameraPositions[0];
            if (i >= FrameCount)
                return CameraPositions[CameraPositions.Length - 1];

            float t = frame - (i - 1);
            return Vector3.Lerp(CameraPositions[i - 1], CameraPositions[i], t);
        }

        /// <summary>
        /// Bounds come from FrameCount, so FilteredCameraPositions must be as long as
        /// CameraPositions, as CreateFilteredCameraPositions makes it.
        /// </summary>
        public Vector3 GetFilteredCameraPositionAt(int frame)
        {
            if (frame <= 0)
                return FilteredCameraPositions[0];
            if (frame >= FrameCount)
                return FilteredCameraPositions[FilteredCameraPositions.Length - 1];
            return FilteredCameraPositions[frame];
        }

        public Vector3 GetFilteredCameraPosition(float frame)
        {
            int i = Convert.ToInt32(Math.Ceiling(frame));
            if (i <= 0)
                return FilteredCameraPositions[0];
            if (i >= FrameCount)
                return FilteredCameraPositions[FilteredCameraPositions.Length - 1];

            float t = frame - (i - 1);
            return Vector3.Lerp(FilteredCameraPositions[i - 1], FilteredCameraPositions[i], t);
        }

        public Quaternion GetCameraRotationAt(int frame)
        {
            if (frame <= 0)
                return CameraRotations[0];
            if (frame >= FrameCount)
                return CameraRotations[CameraRotations.Length - 1];
            return CameraRotations[frame];
        }

        /// <summary>
        /// Slerp keeps the result a unit rotation between the two frames, where a component blend
        /// would not.
        /// </summary>
        public Quaternion GetCameraRotation(float frame)
        {
            int i = Convert.ToInt32(Math.Ceiling(frame));
            if (i <= 0)
                return CameraRotations[0];
            if (i >= FrameCount)
                return CameraRotations[CameraRotations.Length - 1];

            float t = frame - (i - 1);
            return Quaternion.Slerp(CameraRotations[i - 1], CameraRotations[i], t);
        }

        /// <summary>
        /// Clamps against the rider trajectory's own length, which may differ from FrameCount.
        /// Check HasMainRiderTrajectory first, because the array can be null.
        /// </summary>
        public Vector3 GetMainRiderPositionAt(int frame)
        {
            if (frame <= 0)
                return MainRiderTrajectory[0];
            if (frame >= MainRiderTrajectory.Length)
                return MainRiderTrajectory[MainRiderTrajectory.Length - 1];
            return MainRiderTrajectory[frame];
        }

        public Vector3 GetMainRiderPosition(float frame)
        {
            int i = Convert.ToInt32(Math.Ceiling(frame));
            if (i <= 0)
                return MainRiderTrajectory[0];
            if (i >= MainRiderTrajectory.Length)
                return MainRiderTrajectory[MainRiderTrajectory.Length - 1];

            float t = frame - (i - 1);
            return Vector3.Lerp(MainRiderTrajectory[i - 1], MainRiderTrajectory[i], t);
        }


        /// <summary>
        /// Blends each side's offset across the two frames around the fractional frame, then blends
        /// left to right by routeSide. Mathf.Lerp clamps routeSide to 0..1: 0 gives the left
        /// offset, 1 the right and 0.5 their mean. Frames at or past the end of MainRiderTrajectory
        /// return the last offsets, so this needs the rider trajectory and both offset arrays
        /// loaded.
        /// </summary>
        public float GetRiderVerticalOffset(float frame, float routeSide)
        {
            int i = Convert.ToInt32(Math.Ceiling(frame));
            if (i <= 0)
                return Mathf.Lerp(LeftTrajectoryVerticalOffsets[0], RightTrajectoryVerticalOffsets[0], routeSide);
            if (i >= MainRiderTrajectory.Length)
                return Mathf.Lerp(LeftTrajectoryVerticalOffsets[LeftTrajectoryVerticalOffsets.Length - 1], RightTrajectoryVerticalOffsets[RightTrajectoryVerticalOffsets.Length - 1], routeSide);

            float t = frame - (i - 1);
            float offsetL = Mathf.Lerp(LeftTrajectoryVerticalOffsets[i - 1], LeftTrajectoryVerticalOffsets[i], t);
            float offsetR = Mathf.Lerp(RightTrajectoryVerticalOffsets[i - 1], RightTrajectoryVerticalOffsets[i], t);
            return Mathf.Lerp(offsetL, offsetR, routeSide);
        }

        /// <summary>
        /// Linear scan for the last segment whose start is at or below the frame. Example: starts
        /// 0, 100 and 250 give index 0 for frame 99.9, 1 for frame 100 and 2 for frame 400. Frames
        /// before the first start also return 0.
        /// </summary>
        public int GetSlamSegmentIndex(float frame)
        {
            for (int i = 1; i < SlamSegments.Length; i++)
            {
                if (SlamSegments[i] > frame)
                    return i - 1;
            }
            return SlamSegments.Length - 1;
        }

        /// <summary>
        /// Clamps the index into range and returns the half-open frame range [start, end); the last
        /// segment ends at FrameCount.
        /// </summary>
        public void GetSlamSegmentRange(int index, out int start, out int end)
        {
            index = Mathf.Clamp(index, 0, SlamSegments.Length - 1);
            start = SlamSegments[index];
            if (index < SlamSegments.Length - 1)
                end = SlamSegments[index + 1];
            else
                end = FrameCount;
        }

        /// <summary>
        /// Returns the segment indices at the frame and at the frame plus its visibility, using
        /// defultVisibility when the stored value is 0. Example: frame 120 with visibility 200 and
        /// starts 0, 100, 250 gives start 1 and end 2.
        /// </summary>
        public void GetVisibleSlamSegments(int frame, out int start, out int end, float defultVisibility = 0f)
        {
            float visibility = GetVisibilityAt(frame);
            if (visibility == 0f)
                visibility = defultVisibility;

            start = GetSlamSegmentIndex(frame);
            end = GetSlamSegmentIndex(frame + visibility);
        }


        /// <summary>
        /// Inverse of GetDistanceForFrame: binary-searches the cumulative distances, then
        /// interpolates between the pair that brackets the distance to get a fractional frame.
        /// Distances before the first entry give 0, and distances beyond the last give the last
        /// frame index.
        /// </summary>
        public double GetFrameAtDistance(double distance)
        {
            var frameDistances = FrameDistances;
            int i = Array.BinarySearch(frameDistances, distance);
            // A miss returns the complement of the insertion index, which is the first entry
            // greater than the distance. Example: distance 2 in 0, 1, 3 gives index 2, so the pair
            // 1 and 3 brackets it.
            if (i < 0) i = ~i;

            if (i == 0) return 0;
            if (i == frameDistances.Length) return frameDistances.Length - 1;

            double frameT = VTMath.InverseLerp(frameDistances[i - 1], frameDistances[i], distance);
            return i + frameT - 1;
        }

        /// <summary>
        /// Same ceiling-and-blend scheme as GetCameraPosition, applied to the cumulative distances
        /// with VTMath.Lerp.
        /// </summary>
        public double GetDistanceForFrame(double frame)
        {
            int i = Convert.ToInt32(Math.Ceiling(frame));
            if (i <= 0)
                return FrameDistances[0];
            if (i >= FrameCount)
                return FrameDistances[FrameDistances.Length - 1];

            double t = frame - (i - 1);
            return VTMath.Lerp(FrameDistances[i - 1], FrameDistances[i], t);
        }

        /// <summary>
        /// Tests each segment between consecutive camera positions from startFrame up to endFrame.
        /// It returns the nearest segment's index plus its clamped projection parameter, e.g. 12.25
        /// for a point nearest a quarter of the way from frame 12 to 13. Returns NaN when the
        /// clamped range is empty.
        /// </summary>
        public float FindClosestFrame(Vector3 point, int startFrame = 0, int endFrame = int.MaxValue)
        {
            startFrame = Mathf.Max(0, startFrame);
            // Capping at the last index keeps the index + 1 read inside FindClosestPoint within
            // the array.
            endFrame = Mathf.Min(CameraPositions.Length - 1, endFrame);

            float frame = float.NaN;
            float bestError = float.MaxValue;

            for (int i = startFrame; i < endFrame; i++)
            {
                float currentError;
                float currentT = FindClosestPoint(point, i, out currentError);
                // The strict comparison keeps the earliest segment when two are equally close.
                if (currentError < bestError)
                {
                    bestError = currentError;
                    frame = i + currentT;
                }
            }
            return frame;
        }

        /// <summary>
        /// Within 15 frames either side of a segment boundary, neighbouring parameters are blended
        /// so that t is exactly 0.5 at the boundary. Example: with a boundary at 100, frame 95
        /// gives t = 0.5 - 5/30 ≈ 0.33 toward the next segment, and frame 105 gives t = 0.5 + 5/30
        /// ≈ 0.67 from the previous one.
        /// </summary>
        public CameraProjectionParameters GetCameraProjectionParameters(float frame)
        {
            int slamSegment = GetSlamSegmentIndex(frame);
            // Clamping allows fewer projection entries than segments.
            slamSegment = Mathf.Clamp(slamSegment, 0, ProjectionParameters.Length - 1);

            CameraProjectionParameters projectionParameters = ProjectionParameters[slamSegment];
            int frameStart = SlamSegments[slamSegment];
            if (slamSegment > 0 && frame < frameStart + ProjectionSmoothFrames / 2.0f)
            {
                float t = 0.5f + (frame - frameStart) / ProjectionSmoothFrames;
                return CameraProjectionParameters.Lerp(ProjectionParameters[slamSegment - 1], projectionParameters, t);
            }

            if (slamSegment < SlamSegments.Length - 1)
            {
                int frameEnd = SlamSegments[slamSegment + 1];
                if (frame > frameEnd - ProjectionSmoothFrames / 2.0f)
                {
                    float t = 0.5f - (frameEnd - frame) / ProjectionSmoothFrames;
                    CameraProjectionParameters parametersNext = ProjectionParameters[slamSegment + 1];
                    return CameraProjectionParameters.Lerp(projectionParameters, parametersNext, t);
                }
            }

            return projectionParameters;
        }

        /// <summary>
        /// Adjusts cx or cy so that the ratio cx/cy matches the screen aspect, or customAspect when
        /// it is non-zero. It then writes a projection matrix built from the segment's alpha and
        /// beta. When alpha is 0 it returns early, leaving the camera's current matrix in place.
        /// </summary>
        public void SetCameraProjection(float frame, Camera camera, bool fitInside = false, float customAspect = 0f)
        {
            CameraProjectionParameters parameters = GetCameraProjectionParameters(frame);
            if (parameters.alpha == 0)
                return;

            float cImg = parameters.cx / parameters.cy;
            float cScreen = (customAspect != 0) ? customAspect : (float)Screen.width / Screen.height;

            float cx = parameters.cx;
            float cy = parameters.cy;

            // Fit-inside enlarges the dimension the screen has more of, which lowers alpha/cx or
            // beta/cy so the whole image shows. Example: a 16:9 image (≈1.78) on a 2.0 screen sets
            // cx = 2·cy.
            if (fitInside)
            {
                if (cScreen > cImg)
                    cx = cy * cScreen;
                if (cScreen < cImg)
                    cy = cx * 1f / cScreen;
            }
            else
            {
                // Otherwise the image fills the screen: the dimension the screen has less of is
                // reduced, which raises its scale and crops. With the same 1.78 image on a 2.0
                // screen, cy becomes cx / 2.
                if (cScreen < cImg)
                    cx = cy * cScreen;
                if (cScreen > cImg)
                    cy = cx * 1f / cScreen;
            }

            camera.projectionMatrix = GetCameraProjectionMatrix(parameters.alpha, parameters.beta, cx, cy, camera.nearClipPlane, camera.farClipPlane);
        }

        /// <summary>
        /// Perspective matrix with focal scales alpha/cx and beta/cy on the diagonal. Row 2 maps
        /// camera-space depths -near and -far to -1 and 1 after division by w. Row 3 sets w = -z
        /// because the camera looks down its negative z axis.
        /// </summary>
        private Matrix4x4 GetCameraProjectionMatrix(float alpha, float beta, float cx, float cy, float nearClipPlane,
            float farClipPlane)
        {
            Matrix4x4 o;
            o = new Matrix4x4();
            float q = -(farClipPlane + nearClipPlane) / (farClipPlane - nearClipPlane);
            float qn = -2 * farClipPlane * nearClipPlane / (farClipPlane - nearClipPlane);
            o.SetRow(0, new Vector4(alpha / cx, 0, 0, 0));
            o.SetRow(1, new Vector4(0, beta / cy, 0, 0));
            o.SetRow(2, new Vector4(0, 0, q, qn));
            o.SetRow(3, new Vector4(0, 0, -1, 0));
            return o;
        }

        /// <summary>
        /// For version 2 and above, the filtered array is the same array object as CameraPositions,
        /// so changing one changes both. Otherwise three in-place passes of a three-point average
        /// smooth the interior, and the first and last positions never change.
        /// </summary>
        public void CreateFilteredCameraPositions(int version)
        {
            if (version >= 2)
            {
                FilteredCameraPositions = CameraPositions;
                return;
            }

            int count = CameraPositions.Length;
            var filtered = new Vector3[count];
            for (int i = 0; i < count; i++)
            {
                filtered[i] = CameraPositions[i];
            }

            for (int i = 0; i < 3; i++)
            {
                for (int x = 1; x < filtered.Length - 1; x++)
                {
                    // The in-place update means each point averages its already smoothed left
                    // neighbour. Example: x values 0, 3, 0, 0 become 0, 1, 1/3, 0 after the first
                    // pass.
                    filtered[x] = (filtered[x - 1] + filtered[x] + filtered[x + 1]) / 3.0f;
                }
            }
            FilteredCameraPositions = filtered;
        }

        /// <summary>
        /// Needs at least one camera position, since the first entry is written unconditionally.
        /// </summary>
        private void CreateFrameDistances()
        {
            var count = CameraPositions.Length;
            FrameDistances = new double[count];
            FrameDistances[0] = 0;
            double distance = 0;
            for (var i = 1; i < count; i++)
            {
                distance += Vector3.Distance(CameraPositions[i - 1], CameraPositions[i]);
                FrameDistances[i] = distance;
            }
        }

        /// <summary>
        /// Points each interior frame along the rider trajectory from the previous point to the
        /// next. The camera's up at that frame is the up hint, so roll follows the camera.
        /// Endpoints copy their neighbour. CameraRotations needs an entry for each interior
        /// trajectory index.
        /// </summary>
        public void CreateTrajectoryOrientationsForUGC()
        {
            var len = MainRiderTrajectory.Length;
            var o = new Quaternion[len];

            for (int i = 1; i < MainRiderTrajectory.Length - 1; i++)
                o[i] = Quaternion.LookRotation(MainRiderTrajectory[i + 1] - MainRiderTrajectory[i - 1], CameraRotations[i] * Vector3.up);

            o[0] = o[1];
            o[MainRiderTrajectory.Length - 1] = o[MainRiderTrajectory.Length - 2];

            TrajectoryOrientation = o;
        }

        /// <summary>
        /// Same central-difference scheme on the filtered camera positions, with world up as the
        /// hint, so the orientations carry no roll.
        /// </summary>
        public void CreateTrajectoryOrientations()
        {
            var o = new Quaternion[FilteredCameraPositions.Length];
            for (int i = 1; i < FilteredCameraPositions.Length - 1; i++)
                o[i] = Quaternion.LookRotation(FilteredCameraPositions[i + 1] - FilteredCameraPositions[i - 1], Vector3.up);
            o[0] = o[1];
            o[FilteredCameraPositions.Length - 1] = o[FilteredCameraPositions.Length - 2];
            TrajectoryOrientation = o;
        }

        public Quaternion GetTrajectoryOrientationAt(int frame)
        {
            int i = Mathf.Clamp(frame, 0, FrameCount);
            if (i <= 0)
                return TrajectoryOrientation[0];
            if (i >= FrameCount)
                return TrajectoryOrientation[TrajectoryOrientation.Length - 1];
            return TrajectoryOrientation[i];
        }

        /// <summary>
        /// Clamps the frame to 0..FrameCount first, then uses the same ceiling-and-Slerp scheme as
        /// GetCameraRotation.
        /// </summary>
        public Quaternion GetTrajectoryOrientation(float frame)
        {
            frame = Mathf.Clamp(frame, 0f, FrameCount);
            int i = Convert.ToInt32(Math.Ceiling(frame));
            if (i <= 0)
                return TrajectoryOrientation[0];
            if (i >= FrameCount)
                return TrajectoryOrientation[TrajectoryOrientation.Length - 1];

            float t = frame - (i - 1);
            return Quaternion.Slerp(TrajectoryOrientation[i - 1], TrajectoryOrientation[i], t);
        }

        /// <summary>
        /// Blends TrajectoryCurvatures like GetVisibility; the result keeps the sign convention of
        /// CreateTrajectoryCurvatures.
        /// </summary>
        public float GetTrajectoryCurvature(float frame)
        {
            int i = Convert.ToInt32(Math.Ceiling(frame));
            if (i <= 0)
                return TrajectoryCurvatures[0];
            if (i >= FrameCount)
                return TrajectoryCurvatures[TrajectoryCurvatures.Length - 1];

            float t = frame - (i - 1);
            return Mathf.Lerp(TrajectoryCurvatures[i - 1], TrajectoryCurvatures[i], t);
        }

        #region Light Gets

        /// <summary>
        /// Without keys it returns Euler (90, 0, 0), which turns forward into straight down.
        /// Otherwise a linear scan keeps the last key strictly below distance, then Slerps toward
        /// the next key. At or before the first key, index stays 0 and Mathf.InverseLerp clamps the
        /// ratio to 0, so the first rotation is returned.
        /// </summary>
        public Quaternion GetLightDirection(float distance)
        {
            if (LightRotations == null || LightRotations.Length == 0)
                return Quaternion.Euler(new Vector3(90.0f, 0.0f, 0.0f));
            var index = 0;
            for (int i = 0; i < LightRotationFrames.Length; ++i)
            {
                if (LightRotationFrames[i] < distance)
                    index = i;
            }

            if (index + 1 == LightRotations.Length)
                return LightRotations[LightRotations.Length - 1];

            var fromFrame = LightRotationFrames[index];
            var toFrame = LightRotationFrames[index + 1];
            var ratio = Mathf.InverseLerp(fromFrame, toFrame, distance);

            var from = LightRotations[index];
            var to = LightRotations[index + 1];

            return Quaternion.Slerp(from, to, ratio);
        }

        /// <summary>
        /// Same key scan as GetLightDirection but with a linear blend; returns full intensity 1
        /// when no keys exist.
        /// </summary>
        public float GetShadowIntensity(float distance)
        {
            if (ShadowIntensities == null || ShadowIntensities.Length == 0)
                return 1f;
            var index = 0;
            for (int i = 0; i < ShadowIntensityFrames.Length; ++i)
            {
                if (ShadowIntensityFrames[i] < distance)
                    index = i;
            }

            if (index + 1 == ShadowIntensities.Length)
                return ShadowIntensities[ShadowIntensities.Length - 1];

            var fromFrame = ShadowIntensityFrames[index];
            var toFrame = ShadowIntensityFrames[index + 1];
            var ratio = Mathf.InverseLerp(fromFrame, toFrame, distance);

            var from = ShadowIntensities[index];
            var to = ShadowIntensities[index + 1];

            return Mathf.Lerp(from, to, ratio);
        }

        /// <summary>
        /// Searches the keys for the frame rounded up, then weights the pair around it by the
        /// unrounded frame. Example: keys 0, 10, 20 and frame 12.4 give search value 13, insertion
        /// index 2 and weight 0.24 from key 10 toward 20. Frame 10 exactly hits index 1 with weight
        /// 1 and returns Lightings[1].
        /// </summary>
        public ARLightingData GetLighting(float frame)
        {
            if (!HasLightings)
                return ARLightingData.Default;
            int i = Convert.ToInt32(Math.Ceiling(frame));
            int i2 = Array.BinarySearch(LightingFrames, (float)i);

            if (i2 < 0) i2 = ~i2;
            if (i2 == 0) return Lightings[0];
            if (i2 == LightingFrames.Length)
                return Lightings[LightingFrames.Length - 1];
            var weight = Mathf.InverseLerp(LightingFrames[i2 - 1], LightingFrames[i2], frame);
            return ARLightingData.Lerp(Lightings[i2 - 1], Lightings[i2], weight);

        }

        /// <summary>
        /// Same search and blend as GetLighting on integer keys. Without data it returns the
        /// left-side default, which depends on LeftHanded.
        /// </summary>
        public float GetLeftSideOffset(float frame)
        {
            if (!HasLeftSideOffsets)
                return DefaultLeftSideOffset;

            int i = Convert.ToInt32(Math.Ceiling(frame));
            int i2 = Array.BinarySearch(LeftSideOffsetFrames, i);

            if (i2 < 0) i2 = ~i2;
            if (i2 == 0)
                return LeftSideOffsets[0];
            if (i2 == LeftSideOffsetFrames.Length)
                return LeftSideOffsets[LeftSideOffsetFrames.Length - 1];
            var weight = Mathf.InverseLerp(LeftSideOffsetFrames[i2 - 1], LeftSideOffsetFrames[i2], frame);
            return Mathf.Lerp(LeftSideOffsets[i2 - 1], LeftSideOffsets[i2], weight);
        }

        /// <summary>
        /// Mirror of GetLeftSideOffset for the right side and its own default.
        /// </summary>
        public float GetRightSideOffset(float frame)
        {
            if (!HasRightSideOffsets)
                return DefaultRightSideOffset;

            int i = Convert.ToInt32(Math.Ceiling(frame));
            int i2 = Array.BinarySearch(RightSideOffsetFrames, i);

            if (i2 < 0) i2 = ~i2;
            if (i2 == 0)
                return RightSideOffsets[0];
            if (i2 == RightSideOffsetFrames.Length)
                return RightSideOffsets[RightSideOffsetFrames.Length - 1];
            var weight = Mathf.InverseLerp(RightSideOffsetFrames[i2 - 1], RightSideOffsetFrames[i2], frame);
            return Mathf.Lerp(RightSideOffsets[i2 - 1], RightSideOffsets[i2], weight);
        }

        #endregion

        /// <summary>
        /// Overwrites the route from data and rebuilds every derived array. CameraPositions and
        /// CameraRotations must be present. Missing light and shadow keys become empty arrays,
        /// which the getters answer with their defaults.
        /// </summary>
        public void LoadData(ARRouteData data, int version = 1)
        {
            Version = version;

            Visibility = data.Visibility;
            // A stored VideoFrameOffsetMac of -1 means none, so the general offset is used
            // instead.
            VideoFrameOffset = data.VideoFrameOffsetMac != -1 ? data.VideoFrameOffsetMac : data.VideoFrameOffset;
            LeftHanded = data.LeftHanded;
            SlamSegments = data.SlamSegments;
            CameraHeight = data.CameraHeight;
            RiderScale = (data.RiderScale != 0) ? data.RiderScale : 1f;

            CameraPositions = data.CameraPositions.Select(x => x.ToUnityVector()).ToArray();
            MainRiderTrajectory = (data.MainRiderTrajectory != null ? data.MainRiderTrajectory.Select(x => x.ToUnityVector()).ToArray() : null);
            ProjectionParameters = data.CameraProjectionParameters;
            CameraRotations = data.CameraRotations.Select(x => Quaternion.Euler(x.ToUnityVector())).ToArray();

            LightingFrames = data.LightingFrames;
            Lightings = data.Lightings;

            LeftSideOffsetFrames = data.LeftSideOffsetFrames;
            LeftSideOffsets = data.LeftSideOffsets;
            RightSideOffsetFrames = data.RightSideOffsetFrames;
            RightSideOffsets = data.RightSideOffsets;

            // Light rotations are read only when their frame keys exist, so the two arrays stay
            // paired.
            if (data.LightRotationFrames == null || data.LightRotationFrames.Length == 0)
            {
                LightRotationFrames = new float[0];
                LightRotations = new Quaternion[0];
            }
            else
            {
                LightRotations = data.LightRotations.Select(x => Quaternion.Euler(x.ToUnityVector())).ToArray();
                LightRotationFrames = data.LightRotationFrames;
            }

            if (data.ShadowIntensityFrames == null || data.ShadowIntensityFrames.Length == 0)
            {
                ShadowIntensityFrames = new float[0];
                ShadowIntensities = new float[0];
            }
            else
            {
                ShadowIntensities = data.ShadowIntensities;
                ShadowIntensityFrames = data.ShadowIntensityFrames;
            }

            // FrameDistances and filtered positions must exist before curvatures; version 2 and
            // later use MainRiderTrajectory for orientations when it is present.
            CreateFilteredCameraPositions(version);
            CreateFrameDistances();
            if (version > 1 && HasMainRiderTrajectory)
                CreateTrajectoryOrientationsForUGC();
            else
                CreateTrajectoryOrientations();

            // The expansion sizes its arrays by FrameCount, so CameraPositions must already be
            // set. For version 1 the vertical offset arrays are not set here.
            if (version > 1)
                ReadFromSimplifiedTrajectoryData(data);

            // Runs last because it reads CameraPositions, FrameDistances, FilteredCameraPositions
            // and Visibility.
            CreateTrajectoryCurvatures();
        }

        /// <summary>
        /// The new ARRouteData shares this route's arrays for visibility, segments, projection,
        /// lighting and side offsets. Positions and rotations are converted into new VectorData
        /// arrays, with rotations stored as eulerAngles.
        /// </summary>
        public ARRouteData ToARRouteData()
        {
            var data = new ARRouteData();

            data.Visibility = Visibility;
            data.VideoFrameOffset = VideoFrameOffset;
            data.LeftHanded = LeftHanded;
            data.SlamSegments = SlamSegments;
            data.CameraHeight = CameraHeight;
            data.RiderScale = (RiderScale != 0f) ? RiderScale : 1f;

            data.CameraPositions = CameraPositions.Select(x => new VectorData(x)).ToArray();
            data.MainRiderTrajectory = (MainRiderTrajectory != null ? MainRiderTrajectory.Select(x => new VectorData(x)).ToArray() : null);

            data.CameraProjectionParameters = ProjectionParameters;
            data.CameraRotations = CameraRotations.Select(x => new VectorData(x.eulerAngles)).ToArray();

            data.LightingFrames = LightingFrames;
            data.Lightings = Lightings;

            data.LeftSideOffsetFrames = LeftSideOffsetFrames;
            data.LeftSideOffsets = LeftSideOffsets;
            data.RightSideOffsetFrames = RightSideOffsetFrames;
            data.RightSideOffsets = RightSideOffsets;

            if (LightRotationFrames == null || LightRotationFrames.Length == 0)
            {
                data.LightRotationFrames = new float[0];
                data.LightRotations = new Quaternion[0].Select(x => new VectorData(x.eulerAngles)).ToArray();
            }
            else
            {
                data.LightRotations = LightRotations.Select(x => new VectorData(x.eulerAngles)).ToArray();
                data.LightRotationFrames = LightRotationFrames;
            }

            // An empty shadow track is written as one key at frame 0 with intensity 1. After
            // reloading, GetShadowIntensity finds index + 1 equal to the single entry's count and
            // returns 1, the same as the no-data default.
            if (ShadowIntensityFrames == null || ShadowIntensityFrames.Length == 0)
            {
                data.ShadowIntensityFrames = new float[1];
                data.ShadowIntensities = new[] { 1f };
            }
            else
            {
                data.ShadowIntensities = ShadowIntensities;
                data.ShadowIntensityFrames = ShadowIntensityFrames;
            }

            return data;
        }

        /// <summary>
        /// Clears both arrays first, so any missing or empty input leaves
        /// HasTrajectoryVerticalOffsets false; both sides are set only when all four inputs hold
        /// data.
        /// </summary>
        private void ReadFromSimplifiedTrajectoryData(ARRouteData data)
        {
            LeftTrajectoryVerticalOffsets = null;
            RightTrajectoryVerticalOffsets = null;

            if (data.LeftTrajectoryFrames == null || data.LeftTrajectoryVerticalOffsets == null ||
                data.RightTrajectoryFrames == null || data.RightTrajectoryVerticalOffsets == null)
            {
                return;
            }
            if (data.LeftTrajectoryFrames.Length == 0 || data.LeftTrajectoryVerticalOffsets.Length == 0 ||
                data.RightTrajectoryFrames.Length == 0 || data.RightTrajectoryVerticalOffsets.Length == 0)
            {
                return;
            }

            LeftTrajectoryVerticalOffsets = ReadSideFromSimplifiedTrajectoryData(FrameCount, data.LeftTrajectoryFrames, data.LeftTrajectoryVerticalOffsets);
            RightTrajectoryVerticalOffsets = ReadSideFromSimplifiedTrajectoryData(FrameCount, data.RightTrajectoryFrames, data.RightTrajectoryVerticalOffsets);
        }

        /// <summary>
        /// Expands keyframes into one value per frame. The first value is held before the first
        /// key, values are linear between keys, and the last value is held to the end. Example:
        /// keys 2 and 6 with offsets 0 and 1 and frameCount 8 give 0, 0, 0, 0.25, 0.5, 0.75, 1, 1.
        /// Keys must ascend and stay within frameCount.
        /// </summary>
        private static float[] ReadSideFromSimplifiedTrajectoryData(int frameCount, int[] srcTrajectoryFrames, float[] srcTrajectoryVerticalOffsets)
        {
            var dst = new float[frameCount];

            int frame = srcTrajectoryFrames[0];
            float offset = srcTrajectoryVerticalOffsets[0];

            for (int i = 0; i < frame; i++)
                dst[i] = offset;

            for (int i = 1; i < srcTrajectoryFrames.Length; i++)
            {
                int nextFrame = srcTrajectoryFrames[i];
                float nextOffset = srcTrajectoryVerticalOffsets[i];

                for (int x = frame; x < nextFrame; x++)
                    dst[x] = Mathf.Lerp(offset, nextOffset, (float)(x - frame) / (nextFrame - frame));

                frame = nextFrame;
                offset = nextOffset;
            }

            for (int i = frame; i < frameCount; i++)
                dst[i] = offset;

            return dst;
        }

        /// <summary>
        /// Three stages share one array. First come rough signed radii from consecutive raw
        /// positions, then frames inside flagged turns are zeroed, and last come signed curvatures
        /// from points 10 before and after each remaining frame.
        /// </summary>
        private void CreateTrajectoryCurvatures()
        {
            var curvatures = new float[FrameDistances.Length];

            PrepareTestRadiuses(curvatures);
            TestForInvalidTrajectorySegments(curvatures);
            PrepareTrajectoryCurvatures(curvatures);

            TrajectoryCurvatures = curvatures;
        }

        /// <summary>
        /// Stores the signed radius of the circle through each interior raw position and its two
        /// neighbours. The first and last frames, and frames where Geometry.CircleCenter finds no
        /// centre, keep 10000, which is above both thresholds in TestForInvalidTrajectorySegments.
        /// </summary>
        private void PrepareTestRadiuses(float[] curvatures)
        {
            Vector3 center = default;
            var points = CameraPositions;

            int count = curvatures.Length;
            for (int i = 0; i < count; ++i)
            {
                float curvature = 10000f;

                if (i >= 1 && i <= count - 2)
                {
                    Vector3 prev = points[i];
                    Vector3 p0 = points[i - 1];
                    Vector3 p1 = points[i + 1];

                    if (Geometry.CircleCenter(p0, prev, p1, out center))
                    {
                        curvature = (center - p0).magnitude;
                        // The radius is positive when the centre lies on the side of
                        // Cross(direction, up). For travel along +z that vector is -x, so a left
                        // turn comes out positive, matching TrajectoryCurvatures.
                        Vector3 test = Vector3.Cross((prev - p0), Vector3.up).normalized;

                        if ((center.x - p0.x) * test.x + (center.y - p0.y) * test.y + (center.z - p0.z) * test.z < 0)
                            curvature *= -1f;
                    }
                }

                curvatures[i] = curvature;
            }
        }

        /// <summary>
        /// Scans only frames whose visibility is at most 1; larger values reset the tracking state.
        /// A frame is flagged when its test radius is at most 5, or when sustained moderate turns
        /// change direction within suspicionWindow of distance. Each flag zeroes curvatures in a
        /// window around it, and PrepareTrajectoryCurvatures then leaves those frames at 0.
        /// </summary>
        private void TestForInvalidTrajectorySegments(float[] curvatures)
        {
            var visibility = Visibility;
            if (visibility == null || visibility.Length == 0)
                return;

            float thresholdToStart = 5f; //1/diameter
            double length = 20.0;    //20m
            float thresholdToSuspicion = 15f; //1/diameter
            double suspicionWindow = 15.0;   //15m
            int thresholdToSuspicionLen = 2;

            int count = curvatures.Length;
            double[] distances = FrameDistances;
            int frameToSuspision = -1;
            double distanceToSuspision = 0;
            int directionToSuspision = 0;
            double suspicionLen = 0;
            int frameToEnd = -1;
            double distanceToEnd = 0;
            int directionToEnd = 0;
            for (int frame = 2; frame < count - 2; ++frame) //-2, ochrana pred zasekem během calculate
            {
                if (visibility[frame] > 1)
                {
                    frameToEnd = frameToSuspision = -1;
                    suspicionLen = 0;
                    continue;
                }

                var curvature = curvatures[frame];
                var curvatureAbs = Mathf.Abs(curvature);
                bool invalid = false;

                if (curvatureAbs <= thresholdToStart)
                {
                    invalid = true;
                    frameToEnd = frameToSuspision = -1;
                    suspicionLen = 0;
                }
                else if (curvatureAbs <= thresholdToSuspicion)
                {
                    // Moderate turn: suspicionLen grows by the step distance while the direction
                    // holds and shrinks, not below 0, when it flips. Once it exceeds 2, the turn
                    // counts as sustained.
                    int direction = curvature < 0 ? -1 : 1;
                    double distance = distances[frame];
                    bool doubleTest = false;

                    if (frameToSuspision == -1)
                        suspicionLen = 0;
                    else if (direction == directionToSuspision)
                    {
                        suspicionLen += distance - distances[frame - 1];
                        if (suspicionLen > thresholdToSuspicionLen)
                            doubleTest = true;
                    }
                    else
                    {
                        suspicionLen -= distance - distances[frame - 1];
                        if (suspicionLen < 0.0)
                            suspicionLen = 0;
                    }

                    frameToSuspision = frame;
                    distanceToSuspision = distance;
                    directionToSuspision = direction;

                    // A sustained turn flags the frame if the previous sustained turn went the
                    // other way less than suspicionWindow earlier; either way it becomes the new
                    // reference.
                    if (doubleTest)
                    {
                        if (frameToEnd != -1 && direction != directionToEnd && distance - distanceToEnd < suspicionWindow)
                        {
                            invalid = true;
                        }
                        frameToEnd = frameToSuspision;
                        distanceToEnd = distanceToSuspision;
                        directionToEnd = directionToSuspision;
                    }
                }
                else if (frameToSuspision != -1)
                {
                    // Gentle or straight frames decay the run by 30% of the step length, and drop
                    // the suspicion once it falls below 0.
                    suspicionLen -= 0.3 * (distances[frame] - distances[frame - 1]);
                    if (suspicionLen < 0)
                    {
                        suspicionLen = 0;
                        frameToSuspision = -1;
                    }
                }


                // Example with samples 1 apart and a flag at distance 50: frames from 30 to 50 are
                // zeroed backwards. Forward zeroing runs to 70, and the end moves to 20 past each
                // later frame whose test radius is under 5.
                if (invalid)
                {
                    //search up the stream
                    double distance = distances[frame];
                    curvatures[frame] = 0;
                    int k = frame - 1;
                    do
                    {
                        if (distances[k] < distance - length)
                            break;

                        curvatures[k] = 0;
                        --k;
                    }
                    while (k >= 0);

                    //search down the stream
                    k = frame + 1;
                    do
                    {
                        double currentDistance = distances[k];
                        if (currentDistance > distance + length)
                            break;

                        if (Mathf.Abs(curvatures[k]) < thresholdToStart)
                            distance = currentDistance;

                        curvatures[k] = 0;
                        ++k;
                    }
                    while (k < count);

                    // Scanning resumes past the zeroed window; the loop increment then moves on to
                    // k + 1.
                    frame = k;
                    continue;
                }
            }
        }

        /// <summary>
        /// For each non-zero frame, fits a circle through the filtered positions 10 back and 10
        /// ahead along the path and the raw position at the frame. It stores 1 over the signed
        /// radius, e.g. 0.02 for a left turn of radius 50. Frames with no centre become 0. Two
        /// in-place three-point passes then smooth the whole array, zeros included, so zeroed
        /// frames next to turns can end up non-zero.
        /// </summary>
        private void PrepareTrajectoryCurvatures(float[] curvatures)
        {
            int count = curvatures.Length;

            var positions = CameraPositions;
            var distances = FrameDistances;

            for (int i = 0; i < count; i++)
            {
                if (curvatures[i] == 0)
                    continue;

                Vector3 pos = positions[i];
                double distance = distances[i];

                // Near the start or end of the route the lookups clamp to the first or last frame,
                // so the fitted points crowd together.
                double prevDist = GetFrameAtDistance(distance - 10.0);
                Vector3 prevPos = GetFilteredCameraPosition((float)prevDist);

                double nextDist = GetFrameAtDistance(distance + 10.0);
                Vector3 nextPos = GetFilteredCameraPosition((float)nextDist);

                Vector3 center = default;
                if (!Geometry.CircleCenter(prevPos, pos, nextPos, out center))
                {
                    curvatures[i] = 0;
                    continue;
                }

                float diameter = (center - prevPos).magnitude;
                Vector3 test = Vector3.Cross((pos - prevPos), Vector3.up).normalized;
                if ((center.x - prevPos.x) * test.x + (center.y - prevPos.y) * test.y + (center.z - prevPos.z) * test.z < 0)
                    diameter *= -1f;

                curvatures[i] = 1f / diameter;
            }

            for (int pass = 0; pass < 2; ++pass)
            {
                for (int i = 1; i < curvatures.Length - 1; ++i)
                {
                    curvatures[i] = (curvatures[i - 1] + curvatures[i] + curvatures[i + 1]) / 3f;
                }
            }
        }


        /// <summary>
        /// Projects the point onto the segment from frame index to index + 1 and clamps the
        /// parameter to 0..1, so the closest point stays on the segment. The distance to that point
        /// is reported in error.
        /// </summary>
        private float FindClosestPoint(Vector3 point, int index, out float error)
        {
            Vector3 p0 = CameraPositions[index];
            Vector3 p1 = CameraPositions[index + 1];
            float t = VTMath.ProjectPointToLineParameter(point, p0, p1);
            t = VTMath.Clamp01(t);
            Vector3 closestPoint = Vector3.Lerp(p0, p1, t);
            error = Vector3.Magnitude(point - closestPoint);
            return t;
        }
    }
}
