// Stand-in for UnityEngine.UI.VertexHelper (the engine's UI module): the vertices and triangles a
// graphic builds for its mesh; they are kept, and nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        private readonly List<Vector3> positions = new List<Vector3>();
        private readonly List<Color32> colors = new List<Color32>();
        private readonly List<Vector4> uv0s = new List<Vector4>();
        private readonly List<int> indices = new List<int>();

        public int currentVertCount => positions.Count;

        public int currentIndexCount => indices.Count;

        public void Clear()
        {
            positions.Clear();
            colors.Clear();
            uv0s.Clear();
            indices.Clear();
        }

        public void AddVert(Vector3 position, Color32 color, Vector4 uv0)
        {
            positions.Add(position);
            colors.Add(color);
            uv0s.Add(uv0);
        }

        public void AddTriangle(int idx0, int idx1, int idx2)
        {
            indices.Add(idx0);
            indices.Add(idx1);
            indices.Add(idx2);
        }
    }
}
