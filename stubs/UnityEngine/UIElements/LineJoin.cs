// Stand-in for UnityEngine.UIElements.LineJoin (the engine's UI Toolkit): how stroked segments join.
namespace UnityEngine.UIElements
{
    public enum LineJoin
    {
        Miter,
        Bevel,
        Round
    }
}
