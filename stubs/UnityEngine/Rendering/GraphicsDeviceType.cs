// Stand-in for UnityEngine.Rendering.GraphicsDeviceType (the engine): the graphics APIs; a headless
// player has the null device.
namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType
    {
        Direct3D11 = 2,
        Null = 4,
        OpenGLCore = 17,
        Direct3D12 = 18,
        Metal = 16,
        Vulkan = 21
    }
}
