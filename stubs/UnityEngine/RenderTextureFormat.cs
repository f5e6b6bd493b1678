// Stand-in for UnityEngine.RenderTextureFormat (the engine): pixel formats of render textures.
namespace UnityEngine
{
    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Depth = 1,
        Default = 7
    }
}
