// Stand-in for UnityEngine.UIElements.IMouseEvent (the engine's UI Toolkit): what a mouse event tells.
namespace UnityEngine.UIElements
{
    public interface IMouseEvent
    {
        Vector2 mousePosition { get; }
        Vector2 localMousePosition { get; }
        Vector2 mouseDelta { get; }
        int clickCount { get; }
        int button { get; }
        int pressedButtons { get; }
    }
}
