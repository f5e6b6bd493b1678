// Stand-in for UnityEngine.UIElements.PickingMode (the engine's UI Toolkit): whether an element can be the target of pointer events.
namespace UnityEngine.UIElements
{
    public enum PickingMode
    {
        Position,
        Ignore
    }
}
