// Stand-in for UnityEngine.UIElements.IPanel (the engine's UI Toolkit): a panel: the root of a tree of elements, its focus and
// the element at a point.
namespace UnityEngine.UIElements
{
    public interface IPanel
    {
        VisualElement visualTree { get; }

        FocusController focusController { get; }

        ContextType contextType { get; }

        // The topmost element at a point of the panel that takes pointer events.
        VisualElement Pick(Vector2 point);
    }
}
