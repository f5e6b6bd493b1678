/*
 * Serializable snapshot of an ARObject. Frame and PlaySoundFrame default to -1 to mean unset, and
 * the extension methods test for that. OptionalField on Hash lets data without it still load under
 * formatters that honor the attribute.
 */
using System;
using System.Runtime.Serialization;

namespace PeldaRia.AR
{
    [Serializable]
    public class ARObjectData
    {
        public const float InvalidFrame = -1;

        [OptionalField]
        public string Hash;
        public int ObjectTypeId;
        public float Distance;
        public VectorData PositionOffset;
        public VectorData RotationOffset;
        public VectorData Scale;
        public float ManualVisibility;
        public ARObjectTimeTransformData[] TimeData;
        public float Frame = InvalidFrame;
        public string CustomUrl;
        public string ArName;
        public bool IsSound;
        public float PlaySoundFrame = InvalidFrame;
        public bool IsMaskObject;
    }

    public static class ARObjectDataExtension
    {
        /// <summary>
        /// A null CustomUrl counts as not a chunk segment.
        /// </summary>
        public static bool IsChunkSegment(this ARObjectData thiz)
        {
            return thiz.CustomUrl != null && thiz.CustomUrl.Contains("chunk_segment");
        }

        public static bool IsFrameValid(this ARObjectData thiz)
        {
            // Exact comparison works because the sentinel -1 is stored exactly.
            return thiz.Frame != ARObjectData.InvalidFrame;
        }

        public static bool IsPlaySoundFrameValid(this ARObjectData thiz)
        {
            return thiz.PlaySoundFrame != ARObjectData.InvalidFrame;
        }
    }
}
