// Stand-in for UnityEngine.InputSystem.InputActionSetupExtensions (the engine's input system
// package): adds binding paths to an action.
namespace UnityEngine.InputSystem
{
    public static class InputActionSetupExtensions
    {
        public static void AddBinding(this InputAction action, string path)
        {
            action.bindingPaths.Add(path);
        }
    }
}
