// Stand-in for UnityEngine.UIElements.Wrap (the engine's UI Toolkit): whether a container's children wrap.
namespace UnityEngine.UIElements
{
    public enum Wrap
    {
        NoWrap,
        Wrap,
        WrapReverse
    }
}
