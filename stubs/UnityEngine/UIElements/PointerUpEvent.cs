// Stand-in for UnityEngine.UIElements.PointerUpEvent (the engine's UI Toolkit): a pointer released; the panel follows it with a MouseUpEvent for the mouse pointer, and a ClickEvent when it is released on the element it was pressed on.
namespace UnityEngine.UIElements
{
    public sealed class PointerUpEvent : PointerEventBase<PointerUpEvent>
    {
        internal override void PostDispatch() => PointerDispatch.AfterUp(this);
    }
}
