// Stand-in for UnityEngine.UIElements.MouseMoveEvent (the engine's UI Toolkit): the mouse moved.
namespace UnityEngine.UIElements
{
    public sealed class MouseMoveEvent : MouseEventBase<MouseMoveEvent>
    {
    }
}
