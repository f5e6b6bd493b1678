using System;
using System.Collections.Generic;
using UnityEngine;

namespace PeldaRia.Assetbundles
{
    /// <summary>
    /// Sits on the root of an avatar part prefab: its type and, per level of detail, its renderers
    /// with the indexes of the skeleton bones they bind to.
    /// </summary>
    public class CharacterPartData : MonoBehaviour
    {
        public PartType Type;

        /// <summary>
        /// Level 0 is the most detailed.
        /// </summary>
        public LodLevel[] LodLevels;

        [Serializable]
        public class LodLevel
        {
            /// <summary>
            /// Every renderer of the level, skinned or not.
            /// </summary>
            public Renderer[] LodRenderers;

            /// <summary>
            /// Rigid renderers; each hangs from the bone at the same position in MeshRenderersIndexes.
            /// </summary>
            public List<MeshRenderer> MeshRenderers = new List<MeshRenderer>();
            public List<int> MeshRenderersIndexes = new List<int>();

            public List<SkinnedMeshIndexedRenderer> SkinnedMeshRenderers = new List<SkinnedMeshIndexedRenderer>();
        }

        /// <summary>
        /// A skinned renderer with, for each of its bones, the index of the skeleton bone that takes
        /// its place; RootIndex is the root bone's index, or negative when none is stored.
        /// </summary>
        [Serializable]
        public class SkinnedMeshIndexedRenderer
        {
            public SkinnedMeshRenderer SkinnedMeshRenderer;
            public int[] Indexes;
            public int RootIndex = -1;
        }
    }
}
