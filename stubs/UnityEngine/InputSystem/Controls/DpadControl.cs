// Stand-in for UnityEngine.InputSystem.Controls.DpadControl (the engine's input system package): a
// directional pad made of four buttons.
namespace UnityEngine.InputSystem.Controls
{
    public class DpadControl : InputControl
    {
        public DpadControl(string name) : base(name)
        {
            up = new ButtonControl("up");
            down = new ButtonControl("down");
            left = new ButtonControl("left");
            right = new ButtonControl("right");
        }

        public ButtonControl up { get; }
        public ButtonControl down { get; }
        public ButtonControl left { get; }
        public ButtonControl right { get; }
    }
}
