// Stand-in for UnityEngine.UIElements.SliderDirection (the engine's UI Toolkit): which way a slider runs.
namespace UnityEngine.UIElements
{
    public enum SliderDirection
    {
        Horizontal,
        Vertical
    }
}
