/*
 * Writes a chunk's merged mesh, and optionally its UVs and JPEG texture, to a little-endian binary
 * file, and rebuilds a textured GameObject from such a file. SaveChunk merges child meshes through
 * GetBakedMesh. It then writes version 1, a texture flag, the vertex count and xyz floats, and the
 * index count and indices. If the flag is set, it also writes the UV count, UV pairs, JPEG length
 * and JPEG bytes. LoadChunk reads the same layout in the same order, and the public
 * LoadChunkTexture skips the geometry by byte counts to reach the texture block. Both loaders
 * share the private reader for that block.
 */
using System.IO;
using UnityEngine;

namespace PeldaRia.AR
{
    public static class ARChunkFormater
    {
        /// <summary>
        /// The texIncluded flag written here decides whether a UV and JPEG block follows the
        /// indices, and metashapeOutput changes only the triangle winding stored in the file.
        /// </summary>
        public static void SaveChunk(GameObject chunkObj, string filePath, bool texIncluded = false,
            bool metashapeOutput = false)
        {
            var mesh = GetBakedMesh(chunkObj);
            // The first child MeshRenderer's material texture, which is encoded only when
            // texIncluded is set.
            var tex = (Texture2D) chunkObj.GetComponentInChildren<MeshRenderer>().material.mainTexture;
            using (var m = new MemoryStream())
            {
                using (var wtr = new BinaryWriter(m))
                {
                    // Format version; both loaders return null for anything but 1.
                    wtr.Write(1);
                    wtr.Write(texIncluded ? 1 : 0);
                    wtr.Write(mesh.vertices.Length);
                    foreach (var v in mesh.vertices)
                    {
                        wtr.Write(v.x);
                        wtr.Write(v.y);
                        wtr.Write(v.z);
                    }

                    var tris = mesh.triangles;
                    wtr.Write(tris.Length);
                    if (metashapeOutput)
                    {
                        // Each triangle is written in reverse order, flipping its winding: indices
                        // (4, 7, 9) are stored as (9, 7, 4), while the count written above stays
                        // the same.
                        for (var i = 0; i < tris.Length / 3; i++)
                        {
                            wtr.Write(tris[i * 3 + 2]);
                            wtr.Write(tris[i * 3 + 1]);
                            wtr.Write(tris[i * 3]);
                        }
                    }
                    else
                    {
                        for (var i = 0; i < tris.Length; i++)
                            wtr.Write(tris[i]);
                    }

                    if (texIncluded)
                    {
                        wtr.Write(mesh.uv.Length);
                        foreach (var v in mesh.uv)
                        {
                            wtr.Write(v.x);
                            wtr.Write(v.y);
                        }

                        var bytes = tex.EncodeToJPG();
                        wtr.Write(bytes.Length);
                        wtr.Write(bytes);
                    }

                    // Rewinds the stream and copies every written byte out, so the file receives
                    // the complete buffer.
                    m.Seek(0, SeekOrigin.Begin);
                    var outBytes = new byte[m.Length];
                    m.Read(outBytes, 0, outBytes.Length);
                    File.WriteAllBytes(filePath, outBytes);
                }
            }
        }

        /// <summary>
        /// With a single MeshFilter, its mesh is returned unchanged. Otherwise a new mesh holds the
        /// combined geometry of every child, leaving the children's meshes as they are.
        /// </summary>
        private static Mesh GetBakedMesh(GameObject chunk)
        {
            // Requires at least one MeshFilter, since index 0 is read before the count is checked.
            var meshFilters = chunk.gameObject.GetComponentsInChildren<MeshFilter>();

            var result = meshFilters[0].mesh;
            if (meshFilters.Length == 1)
                return result;

            // allocate vertex list
            var vertices = new System.Collections.Generic.List<Vector3>();
            var uvs = new System.Collections.Generic.List<Vector2>();
            var indices = new System.Collections.Generic.List<int>();
            foreach (var mf in meshFilters)
            {
                // Each mesh's triangle indices are shifted by the number of vertices already
                // gathered: if the first mesh has 100 vertices, the second mesh's index 0 becomes
                // 100.
                var offset = vertices.Count;
                vertices.AddRange(mf.mesh.vertices);
                uvs.AddRange(mf.mesh.uv);
                // A mesh without UVs gets zero vectors, which keeps the UV list the same length as
                // the vertex list so later indices still line up.
                if (mf.mesh.uv.Length == 0)
                    uvs.AddRange(new Vector2[mf.mesh.vertices.Length]);
                foreach (var t in mf.mesh.triangles)
                    indices.Add(t + offset);
            }

            // Starts from the first mesh's index format.
            result = new Mesh { indexFormat = result.indexFormat };
            // 32-bit indices let the merged mesh go past 65535 vertices.
            if (vertices.Count > 65535)
                result.indexFormat = UnityEngine.Rendering.IndexFormat.UInt32;
            result.vertices = vertices.ToArray();
            result.uv = uvs.ToArray();
            result.triangles = indices.ToArray();
            return result;
        }

        public static GameObject LoadChunk(string filePath, bool loadTexture = true)
        {
            using (var s = File.OpenRead(filePath))
            {
                using (var rdr = new BinaryReader(s))
                {
                    // A version other than 1 returns null before any GameObject is created.
                    var ver = rdr.ReadInt32();
                    if (ver != 1)
                        return null;

                    var result = new GameObject();

                    var texIncluded = rdr.ReadInt32() == 1;

                    var verts = new Vector3[rdr.ReadInt32()];
                    for (var i = 0; i < verts.Length; i++)
                    {
                        var x = rdr.ReadSingle();
                        var y = rdr.ReadSingle();
                        var z = rdr.ReadSingle();
                        verts[i] = new Vector3(x, y, z);
                    }

                    var tris = new int[rdr.ReadInt32()];
                    for (var i = 0; i < tris.Length; i++)
                        tris[i] = rdr.ReadInt32();

                    var mesh = new Mesh();
                    // 32-bit indices let chunks go past 65535 vertices.
                    if (verts.Length > 65535)
                        mesh.indexFormat = UnityEngine.Rendering.IndexFormat.UInt32;
                    mesh.vertices = verts;
                    mesh.triangles = tris;
                    // Normals are not stored in the file, so they are recomputed from the
                    // triangles.
                    mesh.RecalculateNormals();

                    Texture2D tex = null;
                    // When loadTexture is false, the UV and JPEG block is never read, so the mesh
                    // has no UVs and the renderer gets a null texture.
                    if (texIncluded && loadTexture)
                    {
                        tex = LoadChunkTexture(rdr, out var uv);
                        mesh.uv = uv;
                    }

                    var mf = result.AddComponent<MeshFilter>();
                    mf.sharedMesh = mesh;
                    var rend = result.AddComponent<MeshRenderer>();
                    rend.material.mainTexture = tex;
                    rend.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                    rend.receiveShadows = true;
                    result.name = "chunk_segment";
                    return result;
                }
            }
        }

        public static Texture LoadChunkTexture(string filePath, out Vector2[] uv)
        {
            using (var s = File.OpenRead(filePath))
            {
                using (var rdr = new BinaryReader(s))
                {
                    var ver = rdr.ReadInt32();
                    if (ver != 1)
                    {
                        uv = null;
                        return null;
                    }

                    var texIncluded = rdr.ReadInt32() == 1;
                    if (!texIncluded)
                    {
                        uv = null;
                        return null;
                    }

                    var vertsCount = rdr.ReadInt32();
                    // Skips the vertex block at 12 bytes per vertex (three 4-byte floats) and the
                    // index block at 4 bytes per index; 1000 vertices and 3000 indices each skip
                    // 12000 bytes.
                    rdr.BaseStream.Seek(vertsCount * 3 * 4, SeekOrigin.Current);
                    var trisCount = rdr.ReadInt32();
                    rdr.BaseStream.Seek(trisCount * 4, SeekOrigin.Current);

                    return LoadChunkTexture(rdr, out uv);
                }
            }
        }

        /// <summary>
        /// Reads the trailing UV and JPEG block from the reader's current position, so the caller
        /// must already have consumed or skipped the geometry.
        /// </summary>
        static Texture2D LoadChunkTexture(BinaryReader rdr, out Vector2[] uv)
        {
            var uvCount = rdr.ReadInt32();
            uv = new Vector2[uvCount];
            for (var i = 0; i < uv.Length; i++)
            {
                var x = rdr.ReadSingle();
                var y = rdr.ReadSingle();
                uv[i] = new Vector2(x, y);
            }

            var texLen = rdr.ReadInt32();
            var data = rdr.ReadBytes(texLen);
            // The 2x2 size is a placeholder that LoadImage replaces with the decoded image's size.
            var tex = new Texture2D(2, 2, TextureFormat.RGB24, false, false);
            tex.LoadImage(data);
            // Halving happens only once: a 4096x3072 image is passed to Bilinear at 2048x1536,
            // while a 5000-wide image still goes to 2500.
            if (tex.width > 2048 || tex.height > 2048)
                PeldaRia.Utils.Image.TextureScale.Bilinear(tex, tex.width / 2, tex.height / 2);
            // Passing false asks for the lower-quality, faster compression.
            tex.Compress(false);
            return tex;
        }
    }
}
