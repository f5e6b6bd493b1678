// Stand-in for UnityEngine.UIElements.NavigationSubmitEvent (the engine's UI Toolkit): a navigation submit (the confirm button) on the focused element.
namespace UnityEngine.UIElements
{
    public class NavigationSubmitEvent : NavigationEventBase<NavigationSubmitEvent>
    {
    }
}
