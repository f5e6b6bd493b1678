// Stand-in for UnityEngine.UIElements.Align (the engine's UI Toolkit): alignment along the cross axis.
namespace UnityEngine.UIElements
{
    public enum Align
    {
        Auto,
        FlexStart,
        Center,
        FlexEnd,
        Stretch
    }
}
