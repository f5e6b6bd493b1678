// Stand-in for UnityEngine.VerticalWrapMode (the engine): whether text past the rectangle's height
// is cut off or shown.
namespace UnityEngine
{
    public enum VerticalWrapMode
    {
        Truncate,
        Overflow
    }
}
