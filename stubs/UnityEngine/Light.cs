// Stand-in for UnityEngine.Light (the engine): a light component; it keeps its settings and lights nothing.
namespace UnityEngine
{
    public class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;

        public Color color { get; set; } = Color.white;

        public float intensity { get; set; } = 1f;

        public LightShadows shadows { get; set; } = LightShadows.None;

        public float shadowStrength { get; set; } = 1f;

        public int cullingMask { get; set; } = -1;
    }
}
