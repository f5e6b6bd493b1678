// Stand-in for UnityEngine.UIElements.PointerCaptureOutEvent (the engine's UI Toolkit): the element lost a pointer's capture.
namespace UnityEngine.UIElements
{
    public sealed class PointerCaptureOutEvent : PointerCaptureEventBase<PointerCaptureOutEvent>
    {
    }
}
