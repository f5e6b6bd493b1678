// Stand-in for UnityEngine.UIElements.MouseButton (the engine's UI Toolkit): the mouse buttons.
namespace UnityEngine.UIElements
{
    public enum MouseButton
    {
        LeftMouse = 0,
        RightMouse = 1,
        MiddleMouse = 2
    }
}
