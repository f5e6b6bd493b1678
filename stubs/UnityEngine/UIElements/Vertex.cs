// Stand-in for UnityEngine.UIElements.Vertex (the engine's UI Toolkit): a vertex of an element's generated mesh.
namespace UnityEngine.UIElements
{
    public struct Vertex
    {
        public static readonly float nearZ = -1f;

        public Vector3 position;

        public Color32 tint;

        public Vector2 uv;
    }
}
