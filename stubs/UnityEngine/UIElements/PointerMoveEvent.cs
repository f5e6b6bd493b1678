// Stand-in for UnityEngine.UIElements.PointerMoveEvent (the engine's UI Toolkit): a pointer moved; the panel follows it with a MouseMoveEvent for the mouse pointer.
namespace UnityEngine.UIElements
{
    public sealed class PointerMoveEvent : PointerEventBase<PointerMoveEvent>
    {
        internal override void PostDispatch() => PointerDispatch.AfterMove(this);
    }
}
