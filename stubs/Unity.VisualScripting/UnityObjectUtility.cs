// Stand-in for the object helpers of Unity.VisualScripting (the engine's visual scripting package)
// that the code calls: destroying an object through an instance call.
using UnityEngine;

namespace Unity.VisualScripting
{
    public static class UnityObjectUtility
    {
        public static void Destroy(this Object target) => Object.Destroy(target);
    }
}
