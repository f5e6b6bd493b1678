// Stand-in for UnityEngine.InputSystem.Gamepad (the engine's input system package): a gamepad with
// its face buttons and dpad; current is the last gamepad added to InputSystem (none unless one is
// added).
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public class Gamepad : InputDevice
    {
        public Gamepad() : base("Gamepad")
        {
            buttonSouth = AddControl(new ButtonControl("buttonSouth"));
            buttonEast = AddControl(new ButtonControl("buttonEast"));
            buttonWest = AddControl(new ButtonControl("buttonWest"));
            buttonNorth = AddControl(new ButtonControl("buttonNorth"));
            startButton = AddControl(new ButtonControl("start"));
            selectButton = AddControl(new ButtonControl("select"));
            dpad = AddControl(new DpadControl("dpad"));
            foreach (var direction in new[] { dpad.up, dpad.down, dpad.left, dpad.right })
                AddControl(direction);
        }

        public static Gamepad current { get; internal set; }

        public ButtonControl buttonSouth { get; }
        public ButtonControl buttonEast { get; }
        public ButtonControl buttonWest { get; }
        public ButtonControl buttonNorth { get; }
        public ButtonControl startButton { get; }
        public ButtonControl selectButton { get; }
        public DpadControl dpad { get; }
    }
}
