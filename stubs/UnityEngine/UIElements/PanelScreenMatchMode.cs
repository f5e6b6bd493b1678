// Stand-in for UnityEngine.UIElements.PanelScreenMatchMode (the engine's UI Toolkit): how a panel that scales with the screen weighs its width and height.
namespace UnityEngine.UIElements
{
    public enum PanelScreenMatchMode
    {
        MatchWidthOrHeight,
        ShrinkToFit,
        ExpandToFit
    }
}
