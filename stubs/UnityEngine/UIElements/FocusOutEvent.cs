// Stand-in for UnityEngine.UIElements.FocusOutEvent (the engine's UI Toolkit): the element or a descendant is about to lose focus.
namespace UnityEngine.UIElements
{
    public class FocusOutEvent : FocusEventBase<FocusOutEvent>
    {
        protected override void Init()
        {
            base.Init();
            bubbles = true;
        }
    }
}
