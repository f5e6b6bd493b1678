// Stand-in for UnityEngine.RenderSettings (the engine): the scene's render settings; kept, not used.
namespace UnityEngine
{
    public static class RenderSettings
    {
        public static Material skybox { get; set; }

        public static float ambientIntensity { get; set; } = 1f;
    }
}
