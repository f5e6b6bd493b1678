// Stand-in for UnityEngine.UIElements.NavigationCancelEvent (the engine's UI Toolkit): a navigation cancel (the back button) on the focused element.
namespace UnityEngine.UIElements
{
    public class NavigationCancelEvent : NavigationEventBase<NavigationCancelEvent>
    {
    }
}
