// Stand-in for UnityEngine.UIElements.FillRule (the engine's UI Toolkit): which parts of a path are inside.
namespace UnityEngine.UIElements
{
    public enum FillRule
    {
        NonZero,
        OddEven
    }
}
