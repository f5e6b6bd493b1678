// Stand-in for UnityEngine.UIElements.Pivot (the engine's UI Toolkit): the point of a world-space document placed at its transform.
namespace UnityEngine.UIElements
{
    public enum Pivot
    {
        Center,
        TopLeft,
        TopCenter,
        TopRight,
        LeftCenter,
        RightCenter,
        BottomLeft,
        BottomCenter,
        BottomRight
    }
}
