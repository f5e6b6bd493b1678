// Stand-in for UnityEngine.UIElements.MouseDownEvent (the engine's UI Toolkit): a mouse button pressed.
namespace UnityEngine.UIElements
{
    public sealed class MouseDownEvent : MouseEventBase<MouseDownEvent>
    {
    }
}
