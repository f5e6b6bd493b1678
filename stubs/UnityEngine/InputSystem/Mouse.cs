// Stand-in for UnityEngine.InputSystem.Mouse (the engine's input system package): the mouse last
// used, a pointer with a scroll wheel. No mouse is attached here until the start or a test sets one.
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public class Mouse : Pointer
    {
        public new static Mouse current { get; set; }

        public Vector2Control scroll { get; } = new Vector2Control();
    }
}
