// Stand-in for UnityEngine.MeshTopology (the engine): how a mesh's indices are read.
namespace UnityEngine
{
    public enum MeshTopology
    {
        Triangles = 0
    }
}
