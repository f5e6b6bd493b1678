// Stand-in for UnityEngine.InputSystem.InputProcessor<TValue> (the engine's input system package):
// a step that changes a control's value before an action sees it.
namespace UnityEngine.InputSystem
{
    public abstract class InputProcessor<TValue> where TValue : struct
    {
        public abstract TValue Process(TValue value, InputControl control);
    }
}
