// Stand-in for UnityEngine.UIElements.ArcDirection (the engine's UI Toolkit): which way an arc turns.
namespace UnityEngine.UIElements
{
    public enum ArcDirection
    {
        Clockwise,
        CounterClockwise
    }
}
