// Stand-in for UnityEngine.UIElements.Overflow (the engine's UI Toolkit): whether content outside an element is shown.
namespace UnityEngine.UIElements
{
    public enum Overflow
    {
        Visible,
        Hidden
    }
}
