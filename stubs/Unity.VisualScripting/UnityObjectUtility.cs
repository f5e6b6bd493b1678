// Stand-in for Unity.VisualScripting.UnityObjectUtility (the engine's visual scripting package):
// helpers on engine objects.
namespace Unity.VisualScripting
{
    public static class UnityObjectUtility
    {
        // True for an object that was destroyed: the reference is still set, but the engine's
        // equality already counts it as null.
        public static bool IsDestroyed(this UnityEngine.Object target) => !ReferenceEquals(target, null) && target == null;
    }
}
