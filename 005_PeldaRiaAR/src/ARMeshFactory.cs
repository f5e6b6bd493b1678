/*
 * Builds a ribbon mesh along one route segment. For each frame in the segment, CreateVertices
 * places a left and a right point at side offsets from a reference trajectory, and
 * CreateTrajectory joins consecutive pairs with two triangles. Frames whose points contain NaN or
 * infinity are skipped, so the strip bridges over them. The mesh goes into a new GameObject whose
 * MeshFilter and MeshCollider share it.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace PeldaRia.AR
{
    public static class ARMeshFactory
    {
        private static bool IsValidVertex(Vector3 v)
        {
            if (float.IsNaN(v.x) || float.IsInfinity(v.x))
                return false;
            if (float.IsNaN(v.y) || float.IsInfinity(v.y))
                return false;
            if (float.IsNaN(v.z) || float.IsInfinity(v.z))
                return false;
            return true;
        }

        public static GameObject CreateTrajectory(ARRoute route, int segment, float lOffset, float rOffset, float margin = float.NaN)
        {
            route.GetSlamSegmentRange(segment, out var start, out var end);
            var count = end - start + 1;
            // Sized for every frame in the inclusive range, so count frames need count−1 quads of
            // 6 indices.
            var triangles = new int[(count - 1) * 6];
            var vertices = new Vector3[(count * 2)];
            CreateVertices(start, route, lOffset, rOffset, out var left, out var right, margin);
            var vertexIndex = 0;
            if (IsValidVertex(left) && IsValidVertex(right))
            {
                vertices[vertexIndex++] = left;
                vertices[vertexIndex++] = right;
            }
            var triIndex = 0;
            for (var i = start + 1; i <= end; i++)
            {
                CreateVertices(i, route, lOffset, rOffset, out left, out right, margin);
                if (!IsValidVertex(left) || !IsValidVertex(right))
                    continue;

                vertices[vertexIndex++] = left;
                vertices[vertexIndex++] = right;
                // A quad needs two pairs. With vertices L0 R0 L1 R1 and vertexIndex 4, the
                // triangles are (1,0,3) and (0,2,3).
                if (vertexIndex < 4)
                    continue;
                triangles[triIndex++] = vertexIndex - 3;
                triangles[triIndex++] = vertexIndex - 4;
                triangles[triIndex++] = vertexIndex - 1;
                triangles[triIndex++] = vertexIndex - 4;
                triangles[triIndex++] = vertexIndex - 2;
                triangles[triIndex++] = vertexIndex - 1;
            }

            var result = new Mesh();
            // 32-bit indices let a segment exceed the 65535-vertex limit of 16-bit meshes.
            result.indexFormat = IndexFormat.UInt32;
            result.vertices = vertices;
            result.SetIndices(triangles, MeshTopology.Triangles, 0);

            var go = new GameObject($"Segment {segment}", typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshCollider));
            go.GetComponent<MeshFilter>().sharedMesh = result;
            go.GetComponent<MeshCollider>().sharedMesh = go.GetComponent<MeshFilter>().sharedMesh;

            return go;
        }

        private static void CreateVertices(int frame, ARRoute route, float lOffset, float rOffset, out Vector3 left, out Vector3 right, float margin = float.NaN)
        {
            // The ribbon follows the main rider path raised 5 cm when one exists; otherwise it
            // uses the camera path lowered by the camera height.
            var rotation = route.GetTrajectoryOrientationAt(frame);
            var origin = Vector3.zero;
            if (route.HasMainRiderTrajectory)
                origin = route.GetMainRiderPositionAt(frame) + rotation * Vector3.up * 0.05f;
            else
                origin = route.GetCameraPositionAt(frame) - rotation * Vector3.up * route.CameraHeight;

            // An offset of 0 means the route's own side offset for that frame. A NaN margin means
            // the route's RouteMargin.
            if (lOffset == 0)
                lOffset = route.GetLeftSideOffset(frame);
            if (float.IsNaN(margin))
                lOffset += route.RouteMargin;
            else
                lOffset += margin;

            left = origin + rotation * Vector3.left * lOffset;

            if (rOffset == 0)
                rOffset = route.GetRightSideOffset(frame);
            if (float.IsNaN(margin))
                rOffset += route.RouteMargin;
            else
                rOffset += margin;

            right = origin - rotation * Vector3.left * rOffset;

            // Both edges take the origin's height, so the ribbon is level across its width.
            left.y = right.y = origin.y;
        }
    }
}
