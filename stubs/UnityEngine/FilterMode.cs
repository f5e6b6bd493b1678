// Stand-in for UnityEngine.FilterMode (the engine): how a texture is sampled.
namespace UnityEngine
{
    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }
}
