// Stand-in for UnityEngine.TextureWrapMode (the engine): how coordinates outside a texture map.
namespace UnityEngine
{
    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1
    }
}
