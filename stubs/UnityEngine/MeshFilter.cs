// Stand-in for UnityEngine.MeshFilter (the engine): holds the mesh a MeshRenderer shows. Reading
// mesh gives this filter its own copy of the shared mesh (a new empty one when it has none).
namespace UnityEngine
{
    public class MeshFilter : Component
    {
        private Mesh sharedMeshField;
        private bool ownsMesh;

        public Mesh sharedMesh
        {
            get => sharedMeshField;
            set
            {
                sharedMeshField = value;
                ownsMesh = false;
            }
        }

        public Mesh mesh
        {
            get
            {
                if (!ownsMesh)
                {
                    sharedMeshField = sharedMeshField != null ? Mesh.Copy(sharedMeshField) : new Mesh();
                    ownsMesh = true;
                }
                return sharedMeshField;
            }
        }
    }
}
