// Stand-in for UnityEngine.BoxCollider (the engine): a box-shaped collider, its size and centre in the object's space (no
// physics runs).
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;

        public Vector3 center { get; set; }
    }
}
