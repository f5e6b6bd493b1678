using UnityEngine;

namespace Sydenor.LottieLib
{
    /// <summary>
    /// A Lottie animation (its JSON text) kept as an asset; each native animation made from it is
    /// cached under CacheKey.
    /// </summary>
    public class LottieAnimationAsset : ScriptableObject
    {
        /// <summary>
        /// Blank asset, as a Resources load of missing art gives.
        /// </summary>
        protected LottieAnimationAsset()
        {
        }

        public string Json { get; set; } = string.Empty;

        /// <summary>
        /// The key of the native animation in the animation cache; defaults to the asset's name.
        /// </summary>
        public string CacheKey
        {
            get => cacheKey ?? name;
            set => cacheKey = value;
        }

        private string cacheKey;

        /// <summary>
        /// The Resources path the asset was loaded from, as its name.
        /// </summary>
        public string ResourcePath => name;

        /// <summary>
        /// Parses the JSON into a native animation; IsCreated is false when it is not a Lottie
        /// animation.
        /// </summary>
        public NativeLottieAnimation CreateNativeAnimation() => NativeLottieAnimation.FromJson(Json, CacheKey);
    }
}
