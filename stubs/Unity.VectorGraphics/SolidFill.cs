// Stand-in for Unity.VectorGraphics.SolidFill (the engine's SVG importer package): a fill of one colour.
using UnityEngine;

namespace Unity.VectorGraphics
{
    public class SolidFill : IFill
    {
        public Color Color { get; set; }
    }
}
