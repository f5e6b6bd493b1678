// Stand-in for Unity.VectorGraphics.ViewportOptions (the engine's SVG importer package): how the SVG's
// viewport is kept when it is imported.
namespace Unity.VectorGraphics
{
    public enum ViewportOptions
    {
        DontPreserve,
        PreserveViewport,
        OnlyApplyRootViewBox
    }
}
