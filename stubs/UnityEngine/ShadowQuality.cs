// Stand-in for UnityEngine.ShadowQuality (the engine): which shadows the quality settings allow.
namespace UnityEngine
{
    public enum ShadowQuality
    {
        Disable = 0,
        HardOnly = 1,
        All = 2
    }
}
