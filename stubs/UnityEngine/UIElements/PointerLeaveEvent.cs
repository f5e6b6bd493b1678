// Stand-in for UnityEngine.UIElements.PointerLeaveEvent (the engine's UI Toolkit): a pointer left the element (it does not bubble).
namespace UnityEngine.UIElements
{
    public sealed class PointerLeaveEvent : PointerEventBase<PointerLeaveEvent>
    {
        protected override void Init()
        {
            base.Init();
            bubbles = false;
        }
    }
}
