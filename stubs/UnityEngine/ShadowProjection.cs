// Stand-in for UnityEngine.ShadowProjection (the engine): how shadow maps are fitted to the view.
namespace UnityEngine
{
    public enum ShadowProjection
    {
        CloseFit,
        StableFit
    }
}
