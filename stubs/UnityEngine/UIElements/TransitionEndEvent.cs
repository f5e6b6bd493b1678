// Stand-in for UnityEngine.UIElements.TransitionEndEvent (the engine's UI Toolkit): a style transition finished.
namespace UnityEngine.UIElements
{
    public sealed class TransitionEndEvent : TransitionEventBase<TransitionEndEvent>
    {
    }
}
