/*
 * Serializable data for one AR route: arrays of camera poses, lighting, rider trajectory, shadow
 * and side-offset values, plus scalar route settings. Several values come in pairs of a frame
 * array and a value array, such as LightRotationFrames with LightRotations. ARShadingData extends
 * ARLightingData with an optional shadow flag, a fixed default and a blend of two instances.
 */
using System;
using PeldaRia.Maths;
using UnityEngine;

namespace PeldaRia.AR {
    [Serializable]
    public class ARRouteData {
        public int[] Visibility;
        public VectorData[] CameraPositions;
        public VectorData[] CameraRotations;
        public VectorData[] CameraRotationsRear;
        public float[] LightRotationFrames;
        public VectorData[] LightRotations;
        public VectorData[] MainRiderTrajectory;
        public int[] LeftTrajectoryFrames;
        public float[] LeftTrajectoryVerticalOffsets;
        public int[] RightTrajectoryFrames;
        public float[] RightTrajectoryVerticalOffsets;
        public float[] ShadowIntensityFrames;
        public float[] ShadowIntensities;
        public float[] LightingFrames;
        public ARLightingData[] Lightings;
        public int[] SlamSegments;
        public CameraProjectionParameters[] CameraProjectionParameters;
        public bool LeftHanded;
        public int VideoFrameOffset;
        /// <summary>
        /// Starts at -1 rather than 0, so an unset value can be told apart from a real zero offset.
        /// </summary>
        public int VideoFrameOffsetMac = -1;
        public float CameraHeight;
        /// <summary>
        /// Defaults to 1, so data that never sets a scale leaves riders at unchanged size.
        /// </summary>
        public float RiderScale = 1f;
        public int[] LeftSideOffsetFrames;
        public float[] LeftSideOffsets;
        public int[] RightSideOffsetFrames;
        public float[] RightSideOffsets;
    }

    [Serializable]
    public class ARShadingData : ARLightingData {
        /// <summary>
        /// Nullable, so besides true and false it can hold "not specified"; Default uses null.
        /// </summary>
        public bool? InShadow;
        /// <summary>
        /// An expression-bodied property, so every access builds a new instance and changing one
        /// result has no effect on later reads.
        /// </summary>
        public static ARShadingData Default =>
            new ARShadingData { Intensity = 0.5f, ShadowStrength = .6f, Temperature = 1f, Ambient = 1f, InShadow = null };

        /// <summary>
        /// Blends Intensity, ShadowStrength, Temperature and Ambient one by one with VTMath.Lerp.
        /// InShadow and any other inherited field are not set, so they keep their default values in
        /// the result.
        /// </summary>
        public static ARShadingData Lerp(ARShadingData a, ARShadingData b, float t) {
            return new ARShadingData {
                Intensity = VTMath.Lerp(a.Intensity, b.Intensity, t),
                ShadowStrength = VTMath.Lerp(a.ShadowStrength, b.ShadowStrength, t),
                Temperature = VTMath.Lerp(a.Temperature, b.Temperature, t),
                Ambient = VTMath.Lerp(a.Ambient, b.Ambient, t),
            };
        }
    }
}
