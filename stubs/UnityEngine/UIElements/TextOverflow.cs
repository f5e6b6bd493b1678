// Stand-in for UnityEngine.UIElements.TextOverflow (the engine's UI Toolkit): how text that does not fit is cut.
namespace UnityEngine.UIElements
{
    public enum TextOverflow
    {
        Clip,
        Ellipsis
    }
}
