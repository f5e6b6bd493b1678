// Stand-in for UnityEngine.RenderMode (the engine): how a canvas is placed.
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace
    }
}
