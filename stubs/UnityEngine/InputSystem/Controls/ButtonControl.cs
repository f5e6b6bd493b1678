// Stand-in for UnityEngine.InputSystem.Controls.ButtonControl (the engine's input system package):
// a button's state this frame, as whoever feeds the device sets it.
namespace UnityEngine.InputSystem.Controls
{
    public class ButtonControl
    {
        public bool isPressed { get; set; }

        public bool wasPressedThisFrame { get; set; }

        public bool wasReleasedThisFrame { get; set; }
    }
}
