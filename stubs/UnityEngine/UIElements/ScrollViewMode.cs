// Stand-in for UnityEngine.UIElements.ScrollViewMode (the engine's UI Toolkit): which ways a ScrollView scrolls.
namespace UnityEngine.UIElements
{
    public enum ScrollViewMode
    {
        Vertical,
        Horizontal,
        VerticalAndHorizontal
    }
}
