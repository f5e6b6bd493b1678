// Stand-in for UnityEngine.UIElements.KeyDownEvent (the engine's UI Toolkit): a key pressed.
namespace UnityEngine.UIElements
{
    public class KeyDownEvent : KeyboardEventBase<KeyDownEvent>
    {
    }
}
