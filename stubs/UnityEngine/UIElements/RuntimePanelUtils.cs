// Stand-in for UnityEngine.UIElements.RuntimePanelUtils (the engine's UI Toolkit): converts screen positions to panel positions.
namespace UnityEngine.UIElements
{
    public static class RuntimePanelUtils
    {
        // A screen position (y from the top) in the panel's space: divided by the panel's scale.
        public static Vector2 ScreenToPanel(IPanel panel, Vector2 screenPosition)
        {
            float scale = panel is Panel p ? p.scale : 1f;
            return screenPosition / scale;
        }
    }
}
