// Stand-in for UnityEngine.HorizontalWrapMode (the engine): whether text wraps at the rectangle's
// width or runs past it.
namespace UnityEngine
{
    public enum HorizontalWrapMode
    {
        Wrap,
        Overflow
    }
}
