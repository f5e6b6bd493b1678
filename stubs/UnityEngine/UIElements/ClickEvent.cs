// Stand-in for UnityEngine.UIElements.ClickEvent (the engine's UI Toolkit): a press and release on the same element.
namespace UnityEngine.UIElements
{
    public sealed class ClickEvent : PointerEventBase<ClickEvent>
    {
    }
}
