// Stand-in for UnityEngine.UIElements.MouseUpEvent (the engine's UI Toolkit): a mouse button released.
namespace UnityEngine.UIElements
{
    public sealed class MouseUpEvent : MouseEventBase<MouseUpEvent>
    {
    }
}
