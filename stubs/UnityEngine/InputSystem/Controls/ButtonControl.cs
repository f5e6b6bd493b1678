// Stand-in for UnityEngine.InputSystem.Controls.ButtonControl (the engine's input system package):
// a button; it knows whether it went down in the current frame.
namespace UnityEngine.InputSystem.Controls
{
    public class ButtonControl : InputControl
    {
        private int pressedFrame = -1;

        public ButtonControl(string name) : base(name)
        {
        }

        public bool isPressed => IsPressed();

        public bool wasPressedThisFrame => pressedFrame == Time.frameCount && isPressed;

        // Sets the button's state as a device report would.
        internal void SetPressed(bool pressed)
        {
            if (pressed && !isPressed)
                pressedFrame = Time.frameCount;
            actuation = pressed ? 1f : 0f;
        }
    }
}
