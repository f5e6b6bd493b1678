// Stand-in for UnityEngine.ShadowResolution (the engine): the shadow map sizes.
namespace UnityEngine
{
    public enum ShadowResolution
    {
        Low,
        Medium,
        High,
        VeryHigh
    }
}
