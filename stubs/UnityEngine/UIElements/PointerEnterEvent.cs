// Stand-in for UnityEngine.UIElements.PointerEnterEvent (the engine's UI Toolkit): a pointer entered the element (it does not bubble).
namespace UnityEngine.UIElements
{
    public sealed class PointerEnterEvent : PointerEventBase<PointerEnterEvent>
    {
        protected override void Init()
        {
            base.Init();
            bubbles = false;
        }
    }
}
