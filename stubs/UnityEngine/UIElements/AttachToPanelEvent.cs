// Stand-in for UnityEngine.UIElements.AttachToPanelEvent (the engine's UI Toolkit): the element joined a panel (sent to it and each descendant; it does not bubble).
namespace UnityEngine.UIElements
{
    public class AttachToPanelEvent : PanelChangedEventBase<AttachToPanelEvent>
    {
    }
}
