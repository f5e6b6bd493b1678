/*
 * A MonoBehaviour placed along a route video. Its route distance maps through the video sync to a
 * video frame, and each Update rebuilds its transform from the route's camera pose at that frame
 * plus stored position, rotation and scale offsets. Setting Route, VideoSync or Distance
 * recomputes the frame, so the frame is only valid once both Route and VideoSync are set.
 * UpdateVisibility fades a visibility level as the frame enters or leaves a window around the
 * video frame. On multi-lap routes it can switch transforms to the next-lap frame. UpdateOffsets
 * inverts UpdateTransform, and ToObjectData snapshots state for saving.
 */
using PeldaRia.UI.Controller;
using PeldaRia.Video;
using System.Linq;
using System;
using UnityEngine;
using Caliburn.Micro;
using PeldaRia.AR.Objects;

namespace PeldaRia.AR
{
    public class ARObject : MonoBehaviourWithLog
    {
        /// <summary>
        /// Offsets are in the camera's local space at the object's frame.
        /// </summary>
        public Vector3 PositionOffset = Vector3.zero;
        public Vector3 RotationOffset = Vector3.zero;
        public Vector3 Scale = Vector3.one;
        public string Hash;
        public const int Layer = 9;
        public const int depthCameraLayer = Layer;
        /// <summary>
        /// Visibility may change by deltaTime × .5 × 4, which is 2 per second, so a full fade takes
        /// about half a second.
        /// </summary>
        public const float VisibilityHidingTime = .5f;
        public const float VisibilityHidingeRange = .5f;
        // Distance up to which rider models are shown; labels reach further.
        public const float MaxDistanceVisibilityModels = 100f;

        protected IVideoSync videoSync;
        public IVideoPlayer VideoPlayer { get; set; }
        protected ARRoute route;

        /// <summary>
        /// Cached video frame for Distance, recomputed by SetFrame.
        /// </summary>
        protected float frame;
        private float lastVisibilityLevel;
        private float distance;
        /// <summary>
        /// Set by UpdateVisibility when only the next lap makes the object visible; camera lookups
        /// then add LastVideoFrame.
        /// </summary>
        protected bool useMultilapTransform;

        public ARObjectTimeTransform[] TimeTransforms { get; set; }

        public ARObjectType ObjectType { get; set; }
        public string CustomUrl { get; set; }
        public bool IsSound { get; set; }
        public float PlaySoundFrame { get; set; }
        public bool IsMaskObject { get; set; }
        public string ArName { get; set; }
        public Vector3 CameraPositionOffset { get; set; }

        /// <summary>
        /// Example: frame 300 with LastVideoFrame 9000 reports 9300 while the next-lap transform is
        /// in use.
        /// </summary>
        public float Frame
        {
            get
            {
                if (!useMultilapTransform)
                    return frame;
                return frame + videoSync.LastVideoFrame;
            }
        }

        bool isChunkSegment;

        public float VisibilityLevel { get; protected set; }

        public float ManualVisibility { get; set; }

        public ARRoute Route
        {
            get { return route; }
            set
            {
                // Setters return early on an unchanged value to avoid recomputing the frame.
                if (route == value)
                    return;
                route = value;
                SetFrame();
            }
        }

        public IVideoSync VideoSync
        {
            get
            {
                return videoSync;
            }
            set
            {
                if (videoSync == value)
                    return;

                videoSync = value;
                SetFrame();
            }
        }

        public float Distance
        {
            get
            {
                return distance;
            }
            set
            {
                if (distance == value)
                    return;

                distance = value;
                SetFrame();
            }
        }

        public AudioSource AudioSource => gameObject != null ? gameObject.GetComponent<AudioSource>() : null;

        protected virtual void Awake()
        {
            VideoPlayer = IoC.Get<IVideoPlayer>();
            // Chunk segments are detected once from the name at Awake. They keep identity rotation
            // and are positioned only by CameraPositionOffset.
            isChunkSegment = name.Contains("chunk_segment");

            if (isChunkSegment)
                transform.rotation = Quaternion.identity;
        }

        /// <summary>
        /// Sets offset and object transform from data.
        /// </summary>
        public virtual void UpdateTransform()
        {
            if (Route == null)
                return;

            if (isChunkSegment)
            {
                transform.position = -CameraPositionOffset;
            }
            else
            {
                var orientation = GetCameraRotation(frame);
                var position = GetFilteredCameraPosition(frame);
                transform.position = position + orientation * PositionOffset;
                transform.rotation = orientation * Quaternion.Euler(RotationOffset);
                transform.localScale = Scale;
            }
        }

        public void UpdateByTimeDefinitions(ARObjectTimeTransform timeTransform)
        {
            // Assigning Distance through the property recomputes the frame.
            Distance = timeTransform.Distance;
            PositionOffset = timeTransform.PositionOffset;
            RotationOffset = timeTransform.RotationOffset;
            Scale = timeTransform.Scale;
        }

        /// <summary>
        /// Updates offset values from current transform.
        /// </summary>
        public void UpdateOffsets()
        {
            if (Route == null || VideoSync == null)
                return;

            // Inverse of UpdateTransform: calling UpdateTransform right after reproduces the
            // current transform, using the same lap choice.
            var inverseOrientation = Quaternion.Inverse(GetCameraRotation(frame));
            var position = GetFilteredCameraPosition(frame);

            RotationOffset = (inverseOrientation * transform.rotation).eulerAngles;
            PositionOffset = inverseOrientation * (transform.position - position);
            Scale = transform.localScale;
        }

        /// <summary>
        /// Updates the visibility level of the object based on the object's frame and the video frame.
        /// </summary>
        /// <param name="videoFrame">The video frame at which to check visibility.</param>
        /// <param name="visibilityRear">visibility value under videoFrame.</param>
        /// <param name="visibilityFront">visibility value after videoFrame.</param>
        public void UpdateVisibility(float videoFrame, float visibilityRear, float visibilityFront, bool multiLap)
        {
            // A positive ManualVisibility replaces both window sizes; -1 marks a panorama in
            // GetVisibilityParameter.
            if (ManualVisibility > 0)
            {
                visibilityFront = ManualVisibility;
                visibilityRear = ManualVisibility;
            }
            var maxDeltaVisibility = Time.deltaTime * VisibilityHidingTime * 4;
            var visibilityLevel = GetVisibilityParameter(frame, videoFrame, visibilityRear, visibilityFront, maxDeltaVisibility);
            // The next lap is tried only when the object is invisible on this lap. If both laps
            // give 0, the previous lap choice is kept.
            if (multiLap && visibilityLevel <= 0f)
            {
                var nextLapVisibilityLevel = GetVisibilityParameter(frame + videoSync.LastVideoFrame, videoFrame, visibilityRear, visibilityFront, maxDeltaVisibility);
                visibilityLevel = Mathf.Max(visibilityLevel, nextLapVisibilityLevel);
                if (visibilityLevel > 0)
                    useMultilapTransform = true;
            }
            else
            {
                useMultilapTransform = false;
            }
            VisibilityLevel = visibilityLevel;
            // Kept for rate limiting on the next call.
            lastVisibilityLevel = VisibilityLevel;
        }

        public void ForceSetFrame(float frame)
        {
            this.frame = frame;
        }

        protected virtual void Update()
        {
            if (Route == null || VideoSync == null)
                return;

            UpdateTransform();
        }

        protected Quaternion GetCameraRotation(float frame)
        {
            return Route.GetTrajectoryOrientation(useMultilapTransform ? frame + videoSync.LastVideoFrame : frame);
        }

        protected Vector3 GetFilteredCameraPosition(float frame)
        {
            return Route.GetFilteredCameraPosition(useMultilapTransform ? frame + videoSync.LastVideoFrame : frame) - CameraPositionOffset;
        }

        protected Vector3 GetMainRiderPosition(float frame)
        {
            return Route.GetMainRiderPosition(useMultilapTransform ? frame + videoSync.LastVideoFrame : frame) - CameraPositionOffset;
        }

        private void SetFrame()
        {
            if (Route == null || VideoSync == null)
                return;

            // Version >1 simple renderers use the unclamped mapping, so their frame can fall
            // outside the video's range.
            if (Route.Version > 1 && this is SimpleRendererObject)
                frame = VideoSync.GetVideoFrameAtDistanceUnclamped(Distance);
            else
                frame = VideoSync.GetVideoFrameAtDistance(Distance);
        }

        protected virtual float GetVisibilityParameter(float objectFrame, float videoFrame, float visibilityRear, float visibilityFront, float deltaVisibility)
        {
            // An object behind the rear edge drops to 0 at once, without rate limiting.
            if (objectFrame < videoFrame - visibilityRear)
                return 0;

            if (visibilityFront <= 0)
                return 1;

            // Panorama
            if (ManualVisibility == -1)
                return Mathf.Clamp(0, lastVisibilityLevel - deltaVisibility, lastVisibilityLevel + deltaVisibility);

            float dif;
            if (objectFrame > videoFrame)
            {
                // Ahead of the video frame, the level fades out over the last 14.985 frames before
                // the front edge. For example, at video frame 1000 with front 300, an object at
                // 1292.5 gets about .5, and one past 1300 gets 0.
                var start = videoFrame + visibilityFront - 14.985f;
                var end = videoFrame + visibilityFront;
                dif = 1 - Mathf.Clamp01((objectFrame - start) / (end - start));
            }
            else
            {
                // Behind the video frame, the level fades in over the first 14.985 frames after
                // the rear edge.
                var start = videoFrame - visibilityRear;
                var end = videoFrame - visibilityRear + 14.985f;
                dif = Mathf.Clamp01((objectFrame - start) / (end - start));
            }

            return Mathf.Clamp(dif, lastVisibilityLevel - deltaVisibility, lastVisibilityLevel + deltaVisibility);
        }

        public virtual ARObjectData ToObjectData()
        {
            // Frame includes the next-lap shift when it is active. Time data is sorted by frame,
            // and it stays null when there are no time transforms.
            var result = new ARObjectData
            {
                Hash = Hash,
                Distance = Distance,
                Frame = Frame,
                ObjectTypeId = (int)ObjectType,
                PositionOffset = new VectorData(PositionOffset),
                RotationOffset = new VectorData(RotationOffset),
                Scale = new VectorData(Scale),
                ManualVisibility = ManualVisibility,
                CustomUrl = CustomUrl,
                ArName = ArName,
                TimeData = TimeTransforms?.Select(x => new ARObjectTimeTransformData
                {
                    Distance = x.Distance,
                    Frame = x.Frame,
                    PositionOffset = new VectorData(x.PositionOffset),
                    RotationOffset = new VectorData(x.RotationOffset),
                    Scale = new VectorData(x.Scale)
                }).OrderBy(x => x.Frame).ToArray(),
                IsSound = IsSound,
                IsMaskObject = IsMaskObject,
                PlaySoundFrame = PlaySoundFrame,
            };
            return result;
        }
    }
}
