// Stand-in for UnityEngine.UIElements.Visibility (the engine's UI Toolkit): whether an element is shown.
namespace UnityEngine.UIElements
{
    public enum Visibility
    {
        Visible,
        Hidden
    }
}
