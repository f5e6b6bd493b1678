// Stand-in for UnityEngine.InputSystem.Mouse (the engine's input system package): current is the
// last Mouse added to InputSystem (none unless one is added).
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public class Mouse : Pointer
    {
        public Mouse() : base("Mouse")
        {
        }

        public static new Mouse current { get; internal set; }

        public Vector2Control scroll { get; } = new Vector2Control("scroll");

        public Controls.ButtonControl leftButton { get; } = new Controls.ButtonControl("leftButton");
    }
}
