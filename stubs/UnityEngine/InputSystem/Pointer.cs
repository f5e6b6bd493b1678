// Stand-in for UnityEngine.InputSystem.Pointer (the engine's input system package): the pointer
// device last used, with its press button and position. No input devices are attached here, so
// there is no current pointer until the start or a test sets one.
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public class Pointer
    {
        public static Pointer current { get; set; }

        public ButtonControl press { get; } = new ButtonControl();

        public Vector2Control position { get; } = new Vector2Control();
    }
}
