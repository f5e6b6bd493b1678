// Stand-in for UnityEngine.UIElements.DisplayStyle (the engine's UI Toolkit): whether an element takes part in layout.
namespace UnityEngine.UIElements
{
    public enum DisplayStyle
    {
        Flex,
        None
    }
}
