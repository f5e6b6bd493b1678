// Stand-in for UnityEngine.Mesh (the engine): vertices, UVs and triangle indices kept in memory;
// normals are computed from the triangles; nothing is uploaded or drawn.
using System;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        private Vector3[] verticesField = new Vector3[0];
        private Vector2[] uvField = new Vector2[0];
        private int[] trianglesField = new int[0];
        private Vector3[] normalsField = new Vector3[0];

        public Rendering.IndexFormat indexFormat { get; set; } = Rendering.IndexFormat.UInt16;

        // Copies in and out, as the engine does.
        public Vector3[] vertices
        {
            get => (Vector3[])verticesField.Clone();
            set => verticesField = (Vector3[])(value ?? new Vector3[0]).Clone();
        }

        public Vector2[] uv
        {
            get => (Vector2[])uvField.Clone();
            set => uvField = (Vector2[])(value ?? new Vector2[0]).Clone();
        }

        public int[] triangles
        {
            get => (int[])trianglesField.Clone();
            set => SetIndices(value, MeshTopology.Triangles, 0);
        }

        // Only the triangles of the first sub-mesh are kept; an index outside the vertices is an
        // error, as in the engine.
        public void SetIndices(int[] indices, MeshTopology topology, int submesh)
        {
            indices = indices ?? new int[0];
            if (topology == MeshTopology.Triangles && indices.Length % 3 != 0)
                throw new ArgumentException("Mesh.SetIndices: the number of triangle indices must be a multiple of 3");
            foreach (var index in indices)
            {
                if (index < 0 || index >= verticesField.Length)
                    throw new ArgumentException("Mesh.SetIndices: an index refers past the vertices");
            }
            if (submesh == 0)
                trianglesField = (int[])indices.Clone();
        }

        // Each vertex normal is the normalised sum of the (area-weighted) normals of its triangles.
        public void RecalculateNormals()
        {
            var normals = new Vector3[verticesField.Length];
            for (int i = 0; i + 2 < trianglesField.Length; i += 3)
            {
                int a = trianglesField[i], b = trianglesField[i + 1], c = trianglesField[i + 2];
                var face = Vector3.Cross(verticesField[b] - verticesField[a], verticesField[c] - verticesField[a]);
                normals[a] += face;
                normals[b] += face;
                normals[c] += face;
            }
            for (int i = 0; i < normals.Length; i++)
                normals[i] = normals[i].normalized;
            normalsField = normals;
        }

        internal static Mesh Copy(Mesh source) => new Mesh
        {
            name = source.name,
            indexFormat = source.indexFormat,
            verticesField = (Vector3[])source.verticesField.Clone(),
            uvField = (Vector2[])source.uvField.Clone(),
            trianglesField = (int[])source.trianglesField.Clone(),
            normalsField = (Vector3[])source.normalsField.Clone()
        };
    }
}
