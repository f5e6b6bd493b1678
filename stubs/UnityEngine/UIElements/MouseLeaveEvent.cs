// Stand-in for UnityEngine.UIElements.MouseLeaveEvent (the engine's UI Toolkit): the mouse left the element (it does not bubble).
namespace UnityEngine.UIElements
{
    public sealed class MouseLeaveEvent : MouseEventBase<MouseLeaveEvent>
    {
        protected override void Init()
        {
            base.Init();
            bubbles = false;
        }
    }
}
