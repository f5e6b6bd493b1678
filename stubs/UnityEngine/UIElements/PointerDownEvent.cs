// Stand-in for UnityEngine.UIElements.PointerDownEvent (the engine's UI Toolkit): a pointer pressed; the panel follows it with a MouseDownEvent for the mouse pointer.
namespace UnityEngine.UIElements
{
    public sealed class PointerDownEvent : PointerEventBase<PointerDownEvent>
    {
        internal override void PostDispatch() => PointerDispatch.AfterDown(this);
    }
}
