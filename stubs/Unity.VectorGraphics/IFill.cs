// Stand-in for Unity.VectorGraphics.IFill (the engine's SVG importer package): how a shape is filled.
namespace Unity.VectorGraphics
{
    public interface IFill
    {
    }
}
