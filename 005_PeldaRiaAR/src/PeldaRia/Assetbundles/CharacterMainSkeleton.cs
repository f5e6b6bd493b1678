using UnityEngine;

namespace PeldaRia.Assetbundles
{
    /// <summary>
    /// Sits on the root of a rider skeleton prefab and names its bones. Parts loaded from asset
    /// bundles carry bone indexes, which refer into BonesCharacter (rider) or BonesBike (frame and
    /// wheels); the single indexes pick the bones the garage views aim at.
    /// </summary>
    public class CharacterMainSkeleton : MonoBehaviour
    {
        public Transform[] BonesCharacter;
        public Transform[] BonesBike;

        public Transform RootBoneCharacter;
        public Transform RootBoneBike;

        public Transform FrontWheelBone;
        public Transform RearWheelBone;

        /// <summary>
        /// With a LOD group, parts add their renderers to its levels; without one only the first
        /// level of each part is kept.
        /// </summary>
        public LODGroup LodGroup;

        public int headIndex;
        public int pelvisIndex;
        public int footIndex;
        public int handIndex;
        public int frontWheelIndex;
    }
}
