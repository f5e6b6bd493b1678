// Stand-in for UnityEngine.Collider (the engine): the base of the physics shapes; no physics runs.
namespace UnityEngine
{
    public class Collider : Component
    {
        // Whether raycasts hit this collider.
        public bool enabled { get; set; } = true;
    }
}
