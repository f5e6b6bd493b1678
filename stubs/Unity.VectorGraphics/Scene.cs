// Stand-in for Unity.VectorGraphics.Scene (the engine's SVG importer package): an imported vector
// drawing, a tree of nodes.
namespace Unity.VectorGraphics
{
    public class Scene
    {
        public SceneNode Root { get; set; }
    }
}
