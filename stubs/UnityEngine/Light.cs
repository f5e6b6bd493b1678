// Stand-in for UnityEngine.Light (the engine): a light component's settings, kept as set; nothing
// is lit.
namespace UnityEngine
{
    public class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;

        public float intensity { get; set; } = 1f;

        public float shadowStrength { get; set; } = 1f;

        public Color color { get; set; } = Color.white;

        public LightShadows shadows { get; set; } = LightShadows.None;

        public int renderingLayerMask { get; set; } = 1;

        public int cullingMask { get; set; } = -1;
    }
}
