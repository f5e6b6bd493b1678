// Stand-in for Unity.VectorGraphics.Shape (the engine's SVG importer package): closed or open Bezier
// contours with a fill.
namespace Unity.VectorGraphics
{
    public class Shape
    {
        public BezierContour[] Contours { get; set; }
        public IFill Fill { get; set; }
    }
}
