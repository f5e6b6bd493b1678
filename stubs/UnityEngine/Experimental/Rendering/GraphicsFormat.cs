// Stand-in for UnityEngine.Experimental.Rendering.GraphicsFormat (the engine): the layout of a
// texture's pixels in memory. The stand-in's textures give their raw data as 8-bit RGBA.
namespace UnityEngine.Experimental.Rendering
{
    public enum GraphicsFormat
    {
        R8G8B8A8_SRGB
    }
}
