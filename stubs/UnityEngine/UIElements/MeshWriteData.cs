// Stand-in for UnityEngine.UIElements.MeshWriteData (the engine's UI Toolkit): the vertices and indices an element writes into
// the mesh it allocated (kept, never drawn).
using System;

namespace UnityEngine.UIElements
{
    public class MeshWriteData
    {
        private readonly Vertex[] vertices;
        private readonly ushort[] indices;
        private int nextVertex;
        private int nextIndex;

        internal MeshWriteData(int vertexCount, int indexCount)
        {
            vertices = new Vertex[vertexCount];
            indices = new ushort[indexCount];
        }

        public int vertexCount => vertices.Length;

        public int indexCount => indices.Length;

        public void SetNextVertex(Vertex vertex) => vertices[nextVertex++] = vertex;

        public void SetNextIndex(ushort index) => indices[nextIndex++] = index;

        public void SetAllVertices(Vertex[] vertices)
        {
            if (vertices.Length != this.vertices.Length)
                throw new ArgumentException("The array of vertices must be of the same size as the allocated vertices");
            Array.Copy(vertices, this.vertices, vertices.Length);
            nextVertex = vertices.Length;
        }

        public void SetAllIndices(ushort[] indices)
        {
            if (indices.Length != this.indices.Length)
                throw new ArgumentException("The array of indices must be of the same size as the allocated indices");
            Array.Copy(indices, this.indices, indices.Length);
            nextIndex = indices.Length;
        }
    }
}
