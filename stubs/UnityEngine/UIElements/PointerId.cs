// Stand-in for UnityEngine.UIElements.PointerId (the engine's UI Toolkit): the ids of the pointers.
namespace UnityEngine.UIElements
{
    public static class PointerId
    {
        public static readonly int maxPointers = 32;
        public static readonly int invalidPointerId = -1;
        public static readonly int mousePointerId = 0;
    }
}
