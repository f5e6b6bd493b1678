// Stand-in for UnityEngine.Physics (the engine): ray casts against the box colliders of active
// objects, each box in its object's local space; no other physics runs.
namespace UnityEngine
{
    public static class Physics
    {
        // The nearest box that the ray meets within maxDistance.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            if (direction == Vector3.zero)
                return false;
            var dir = direction.normalized;
            var best = float.PositiveInfinity;
            foreach (var go in GameObject.All.ToArray())
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (var box in go.GetComponents<BoxCollider>())
                {
                    var t = box.transform;
                    var localOrigin = t.InverseTransformPoint(origin);
                    var localEnd = t.InverseTransformPoint(origin + dir);
                    var localDir = localEnd - localOrigin;
                    if (!HitsBox(localOrigin, localDir, box.center - box.size * 0.5f, box.center + box.size * 0.5f, out var along))
                        continue;
                    // along is in world units, since localDir maps one world unit of the ray.
                    if (along > maxDistance || along >= best)
                        continue;
                    best = along;
                    hitInfo = new RaycastHit { collider = box, distance = along, point = origin + dir * along };
                }
            }
            return hitInfo.collider != null;
        }

        // Slab test of a ray against an axis-aligned box; a flat box (zero size on one axis) is hit
        // where the ray crosses its plane.
        private static bool HitsBox(Vector3 origin, Vector3 dir, Vector3 min, Vector3 max, out float along)
        {
            float near = 0f, far = float.PositiveInfinity;
            along = 0f;
            float[] os = { origin.x, origin.y, origin.z }, ds = { dir.x, dir.y, dir.z };
            float[] los = { min.x, min.y, min.z }, his = { max.x, max.y, max.z };
            for (int axis = 0; axis < 3; axis++)
            {
                float o = os[axis], d = ds[axis], lo = los[axis], hi = his[axis];
                if (System.Math.Abs(d) < 1e-9f)
                {
                    if (o < lo || o > hi)
                        return false;
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                if (t1 > t2)
                    (t1, t2) = (t2, t1);
                near = System.Math.Max(near, t1);
                far = System.Math.Min(far, t2);
                if (near > far)
                    return false;
            }
            along = near;
            return true;
        }
    }
}
