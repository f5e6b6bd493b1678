// Stand-in for UnityEngine.Rendering.ShadowCastingMode (the engine): whether a renderer casts shadows.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1
    }
}
