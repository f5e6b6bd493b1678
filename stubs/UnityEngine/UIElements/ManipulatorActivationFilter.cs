// Stand-in for UnityEngine.UIElements.ManipulatorActivationFilter (the engine's UI Toolkit): which button (and click count) starts a manipulation.
namespace UnityEngine.UIElements
{
    public struct ManipulatorActivationFilter
    {
        public MouseButton button { get; set; }

        public int clickCount { get; set; }

        public bool Matches(IMouseEvent e) => e != null && e.button == (int)button && (clickCount == 0 || e.clickCount >= clickCount);

        public bool Matches(IPointerEvent e) => e != null && e.button == (int)button && (clickCount == 0 || e.clickCount >= clickCount);
    }
}
