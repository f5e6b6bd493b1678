// Stand-in for UnityEngine.InputSystem.InputActionRebindingExtensions (the engine's input system
// package): overrides laid over an action's bindings.
using System;

namespace UnityEngine.InputSystem
{
    public static class InputActionRebindingExtensions
    {
        public static void ApplyBindingOverride(this InputAction action, int bindingIndex, string path)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));
            var bindings = action.bindings;
            if (bindingIndex < 0 || bindingIndex >= bindings.Count)
                throw new ArgumentOutOfRangeException(nameof(bindingIndex), $"Binding index {bindingIndex} is out of range for action '{action}' with {bindings.Count} bindings");
            action.SetOverridePath(bindingIndex, path);
        }
    }
}
