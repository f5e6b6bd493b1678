// Stand-in for the object helpers of Unity.VisualScripting (the engine's visual scripting package)
// that the code calls: destroying an object through an instance call.
using UnityEngine;

namespace Unity.VisualScripting
{
    public static class UnityObjectUtility
    {
        public static void Destroy(this Object target) => Object.Destroy(target);

        // True for an object that was destroyed: the reference is still set, but the engine's
        // equality already counts it as null.
        public static bool IsDestroyed(this Object target) => !ReferenceEquals(target, null) && target == null;
    }
}
