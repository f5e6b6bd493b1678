// Stand-in for UnityEngine.InputSystem.UI.InputSystemUIInputModule (the engine's input system
// package): the UI input module fed by input actions; it holds the references it is given.
namespace UnityEngine.InputSystem.UI
{
    public class InputSystemUIInputModule : UnityEngine.EventSystems.BaseInputModule
    {
        public InputActionReference move { get; set; }
        public InputActionReference submit { get; set; }
        public InputActionReference cancel { get; set; }
    }
}
