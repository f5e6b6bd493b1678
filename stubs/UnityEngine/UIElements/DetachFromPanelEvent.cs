// Stand-in for UnityEngine.UIElements.DetachFromPanelEvent (the engine's UI Toolkit): the element is leaving its panel (sent to it and each descendant; it does not bubble).
namespace UnityEngine.UIElements
{
    public class DetachFromPanelEvent : PanelChangedEventBase<DetachFromPanelEvent>
    {
    }
}
