// Stand-in for UnityEngine.UIElements.KeyUpEvent (the engine's UI Toolkit): a key released.
namespace UnityEngine.UIElements
{
    public class KeyUpEvent : KeyboardEventBase<KeyUpEvent>
    {
    }
}
