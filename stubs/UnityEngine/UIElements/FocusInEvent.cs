// Stand-in for UnityEngine.UIElements.FocusInEvent (the engine's UI Toolkit): the element or a descendant is about to gain focus.
namespace UnityEngine.UIElements
{
    public class FocusInEvent : FocusEventBase<FocusInEvent>
    {
        protected override void Init()
        {
            base.Init();
            bubbles = true;
        }
    }
}
