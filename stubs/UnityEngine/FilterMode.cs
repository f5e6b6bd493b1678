// Stand-in for UnityEngine.FilterMode (the engine): how a texture is sampled; nothing is drawn.
namespace UnityEngine
{
    public enum FilterMode
    {
        Point,
        Bilinear,
        Trilinear
    }
}
