// Stand-in for Unity.VectorGraphics.SceneNode (the engine's SVG importer package): a node of a vector
// drawing and the shapes it holds.
using System.Collections.Generic;

namespace Unity.VectorGraphics
{
    public class SceneNode
    {
        public List<Shape> Shapes { get; set; }
    }
}
