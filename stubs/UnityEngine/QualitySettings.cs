// Stand-in for UnityEngine.QualitySettings (the engine): the quality values the code sets and reads
// back; nothing is rendered, so they only hold what was set.
namespace UnityEngine
{
    public static class QualitySettings
    {
        private static int level = 3;

        public static int vSyncCount { get; set; } = 1;
        public static int antiAliasing { get; set; }
        public static float lodBias { get; set; } = 1f;
        public static int masterTextureLimit { get; set; }
        public static AnisotropicFiltering anisotropicFiltering { get; set; } = AnisotropicFiltering.Enable;
        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
        public static ShadowResolution shadowResolution { get; set; } = ShadowResolution.Medium;
        public static ShadowProjection shadowProjection { get; set; } = ShadowProjection.StableFit;
        public static float shadowDistance { get; set; } = 40f;
        public static int shadowCascades { get; set; } = 4;
        public static Vector3 shadowCascade4Split { get; set; } = new Vector3(0.067f, 0.2f, 0.467f);
        public static SkinWeights skinWeights { get; set; } = SkinWeights.FourBones;

        public static int GetQualityLevel() => level;

        /// <summary>
        /// In this stub, the index is only stored and applyExpensiveChanges is ignored; unlike
        /// Unity, the other settings keep their values rather than taking the level's.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = index;
    }
}
