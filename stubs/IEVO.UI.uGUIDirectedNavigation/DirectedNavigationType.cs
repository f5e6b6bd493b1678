// Stand-in for IEVO.UI.uGUIDirectedNavigation.DirectedNavigationType (the uGUI directed navigation
// plug-in): how one direction of a selectable finds its neighbour.
namespace IEVO.UI.uGUIDirectedNavigation
{
    public static class DirectedNavigationType
    {
        public enum Value
        {
            // Unity's own automatic navigation.
            Automatic,
            // The nearest selectable in the direction.
            PrioritizeClosestElement,
            // Only the selectables of the configured list.
            OnlyList,
            // Only the selectables under the configured RectTransform.
            OnlyRectTransform,
            // Only the selectables inside the configured sector.
            OnlySector,
            // No navigation in this direction.
            Disabled,
            SelectableList = OnlyList,
            RectTransform = OnlyRectTransform
        }
    }
}
