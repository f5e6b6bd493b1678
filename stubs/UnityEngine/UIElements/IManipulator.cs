// Stand-in for UnityEngine.UIElements.IManipulator (the engine's UI Toolkit): what handles an element's events for a behaviour.
namespace UnityEngine.UIElements
{
    public interface IManipulator
    {
        VisualElement target { get; set; }
    }
}
