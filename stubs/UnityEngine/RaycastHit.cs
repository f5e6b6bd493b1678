// Stand-in for UnityEngine.RaycastHit (the engine): what a ray hit.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }

        public Transform transform => collider != null ? collider.transform : null;

        public Vector3 point { get; internal set; }

        public float distance { get; internal set; }
    }
}
