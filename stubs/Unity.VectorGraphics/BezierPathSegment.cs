// Stand-in for Unity.VectorGraphics.BezierPathSegment (the engine's SVG importer package): a segment's
// start point and two control points; the next segment's P0 ends it.
using UnityEngine;

namespace Unity.VectorGraphics
{
    public struct BezierPathSegment
    {
        public Vector2 P0;
        public Vector2 P1;
        public Vector2 P2;
    }
}
