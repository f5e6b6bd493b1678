// Stand-in for UnityEngine.ShadowQuality (the engine): which shadows are drawn.
namespace UnityEngine
{
    public enum ShadowQuality
    {
        Disable,
        HardOnly,
        All
    }
}
