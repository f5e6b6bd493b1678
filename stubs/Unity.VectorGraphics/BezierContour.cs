// Stand-in for Unity.VectorGraphics.BezierContour (the engine's SVG importer package): a chain of cubic
// Bezier segments.
namespace Unity.VectorGraphics
{
    public struct BezierContour
    {
        public BezierPathSegment[] Segments;
        public bool Closed;
    }
}
