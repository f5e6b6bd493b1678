// Stand-in for UnityEngine.TextureFormat (the engine): pixel formats of a Texture2D.
namespace UnityEngine
{
    public enum TextureFormat
    {
        RGBA32 = 4,
        RGB24 = 3
        ,
        ARGB32 = 5,
        BGRA32 = 14
    }
}
