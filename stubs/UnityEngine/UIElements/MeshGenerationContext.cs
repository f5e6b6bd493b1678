// Stand-in for UnityEngine.UIElements.MeshGenerationContext (the engine's UI Toolkit): what generateVisualContent is handed in the
// panel's repaint: the element, mesh allocation and the 2D painter (nothing is drawn).
namespace UnityEngine.UIElements
{
    public class MeshGenerationContext
    {
        private Painter2D painter;

        internal MeshGenerationContext(VisualElement element)
        {
            visualElement = element;
        }

        public VisualElement visualElement { get; }

        public Painter2D painter2D => painter ??= new Painter2D();

        public MeshWriteData Allocate(int vertexCount, int indexCount, Texture texture = null) => new MeshWriteData(vertexCount, indexCount);
    }
}
