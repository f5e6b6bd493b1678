// Stand-in for UnityEngine.UIElements.BlurEvent (the engine's UI Toolkit): the element lost focus (it does not bubble).
namespace UnityEngine.UIElements
{
    public class BlurEvent : FocusEventBase<BlurEvent>
    {
    }
}
