/*
 * Keyframe of distance and offsets applied by ARObject.UpdateByTimeDefinitions. A serializable
 * twin holds the same values as VectorData, and ToObjectData fills it ordered by Frame.
 */
using System;
using UnityEngine;

namespace PeldaRia.AR
{
    public class ARObjectTimeTransform
    {
        public float Frame;
        public float Distance;
        public Vector3 PositionOffset;
        public Vector3 RotationOffset;
        public Vector3 Scale;
    }

    [Serializable]
    public class ARObjectTimeTransformData
    {
        public float Frame;
        public float Distance;
        public VectorData PositionOffset;
        public VectorData RotationOffset;
        public VectorData Scale;
    }
}
