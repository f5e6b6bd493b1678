// Stand-in for UnityEngine.UIElements.PointerCaptureEvent (the engine's UI Toolkit): the element took a pointer's capture.
namespace UnityEngine.UIElements
{
    public sealed class PointerCaptureEvent : PointerCaptureEventBase<PointerCaptureEvent>
    {
    }
}
