// Stand-in for UnityEngine.UIElements.PointerCancelEvent (the engine's UI Toolkit): a pointer's press cancelled.
namespace UnityEngine.UIElements
{
    public sealed class PointerCancelEvent : PointerEventBase<PointerCancelEvent>
    {
    }
}
