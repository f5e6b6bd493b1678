// Stand-in for UnityEngine.QualitySettings (the engine): the render quality settings; they are only kept.
namespace UnityEngine
{
    public static class QualitySettings
    {
        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
    }
}
