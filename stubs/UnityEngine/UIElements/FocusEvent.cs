// Stand-in for UnityEngine.UIElements.FocusEvent (the engine's UI Toolkit): the element gained focus (it does not bubble).
namespace UnityEngine.UIElements
{
    public class FocusEvent : FocusEventBase<FocusEvent>
    {
    }
}
