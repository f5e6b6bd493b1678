// Stand-in for UnityEngine.UIElements.IInputEvent (the engine's UI Toolkit): the events that come from input (pointer, mouse, navigation, keys), which disabled elements do not take (internal to the engine).
namespace UnityEngine.UIElements
{
    internal interface IInputEvent
    {
    }
}
