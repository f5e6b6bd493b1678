// Stand-in for UnityEngine.InputSystem.InputActionReference (the engine's input system package): an
// asset that refers to one action.
namespace UnityEngine.InputSystem
{
    public class InputActionReference : ScriptableObject
    {
        public InputAction action { get; private set; }

        public static InputActionReference Create(InputAction action)
        {
            if (action == null)
                return null;
            return new InputActionReference { action = action, name = action.name };
        }
    }
}
