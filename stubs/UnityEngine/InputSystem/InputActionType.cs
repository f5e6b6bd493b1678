// Stand-in for UnityEngine.InputSystem.InputActionType (the engine's input system package): how an
// action reads its controls.
namespace UnityEngine.InputSystem
{
    public enum InputActionType
    {
        Value,
        Button,
        PassThrough
    }
}
