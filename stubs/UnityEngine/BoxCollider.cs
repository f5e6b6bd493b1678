// Stand-in for UnityEngine.BoxCollider (the engine): a box-shaped collider, centred on its object, that
// Physics.Raycast tests against.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = Vector3.one;
    }
}
