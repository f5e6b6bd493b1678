// Stand-in for UnityEngine.RenderTextureFormat (the engine): the pixel formats of a render texture.
namespace UnityEngine
{
    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Depth = 1,
        Default = 7
    }
}
