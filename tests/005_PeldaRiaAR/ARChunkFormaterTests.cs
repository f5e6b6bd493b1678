/*
 * Tests ARChunkFormater's round trip. Each test builds a chunk GameObject whose child parts carry
 * meshes, saves it with SaveChunk to a temporary file, reads it back with LoadChunk and checks the
 * one mesh that comes back. The finally blocks delete the files and destroy the chunk, so no test
 * leaves state behind.
 */
using System.IO;
using PeldaRia.AR;
using UnityEngine;
using Xunit;

namespace Sydenor.Tests.AR
{
    /// <summary>
    /// Tests in the EngineLoop collection run one at a time, never in parallel with each other.
    /// </summary>
    [Collection("EngineLoop")]
    public class ARChunkFormaterTests
    {
        /// <summary>
        /// Adds a child part holding one triangle whose corners start at x, so parts at 0 and 5 do
        /// not overlap.
        /// </summary>
        private static void AddTriangle(GameObject chunk, float x)
        {
            var part = new GameObject("part");
            part.transform.parent = chunk.transform;
            part.AddComponent<MeshFilter>().sharedMesh = new Mesh
            {
                vertices = new[] { new Vector3(x, 0, 0), new Vector3(x + 1, 0, 0), new Vector3(x, 1, 0) },
                triangles = new[] { 0, 1, 2 }
            };
            part.AddComponent<MeshRenderer>();
        }

        [Fact]
        public void SavingAChunkOfSeveralMeshesAgainWritesTheSameFileAndLeavesItsMeshes()
        {
            var chunk = new GameObject("chunk");
            AddTriangle(chunk, 0);
            AddTriangle(chunk, 5);
            // GetTempFileName creates each file empty, which is why both are deleted in finally.
            var first = Path.GetTempFileName();
            var second = Path.GetTempFileName();
            try
            {
                ARChunkFormater.SaveChunk(chunk, first);
                ARChunkFormater.SaveChunk(chunk, second);

                // Saving must leave the first part's own mesh at its 3 vertices.
                Assert.Equal(3, chunk.GetComponentsInChildren<MeshFilter>()[0].mesh.vertices.Length);
                Assert.Equal(File.ReadAllBytes(first), File.ReadAllBytes(second));
                // The loaded chunk merges both parts into one mesh: two triangles of 3 indices
                // each give 6.
                Assert.Equal(6, ARChunkFormater.LoadChunk(first).GetComponent<MeshFilter>().sharedMesh.triangles.Length);
            }
            finally
            {
                File.Delete(first);
                File.Delete(second);
                Object.DestroyImmediate(chunk);
            }
        }

        [Fact]
        public void LoadingAChunkOfMoreThan65535VerticesGivesItsMesh32BitIndices()
        {
            var chunk = new GameObject("chunk");
            var part = new GameObject("part");
            part.transform.parent = chunk.transform;
            // The triangle uses vertex 69999, past the 65535 a 16-bit index can reach, so the
            // loaded mesh needs UInt32 indices.
            part.AddComponent<MeshFilter>().sharedMesh = new Mesh
            {
                indexFormat = UnityEngine.Rendering.IndexFormat.UInt32,
                vertices = new Vector3[70000],
                triangles = new[] { 0, 1, 69999 }
            };
            part.AddComponent<MeshRenderer>();
            var file = Path.GetTempFileName();
            try
            {
                ARChunkFormater.SaveChunk(chunk, file);

                var mesh = ARChunkFormater.LoadChunk(file).GetComponent<MeshFilter>().sharedMesh;
                Assert.Equal(UnityEngine.Rendering.IndexFormat.UInt32, mesh.indexFormat);
                Assert.Equal(70000, mesh.vertices.Length);
            }
            finally
            {
                File.Delete(file);
                Object.DestroyImmediate(chunk);
            }
        }
    }
}
