// Stand-in for UnityEngine.UIElements.Position (the engine's UI Toolkit): how an element is placed.
namespace UnityEngine.UIElements
{
    public enum Position
    {
        Relative,
        Absolute
    }
}
