// Stand-in for UnityEngine.UIElements.PanelScaleMode (the engine's UI Toolkit): how a panel scales with the screen.
namespace UnityEngine.UIElements
{
    public enum PanelScaleMode
    {
        ConstantPixelSize,
        ConstantPhysicalSize,
        ScaleWithScreenSize
    }
}
