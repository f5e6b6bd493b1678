// Stand-in for UnityEngine.InputSystem.Pointer (the engine's input system package): the base of
// mice, pens and touchscreens; current is the last one added.
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public class Pointer : InputDevice
    {
        public Pointer()
        {
        }

        protected Pointer(string name) : base(name)
        {
        }

        public static Pointer current { get; internal set; }

        public ButtonControl press { get; } = new ButtonControl("press");

        public Vector2Control position { get; } = new Vector2Control("position");
    }
}
