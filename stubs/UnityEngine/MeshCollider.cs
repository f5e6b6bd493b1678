// Stand-in for UnityEngine.MeshCollider (the engine): a collider shaped as a mesh; it keeps the mesh.
namespace UnityEngine
{
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
    }
}
