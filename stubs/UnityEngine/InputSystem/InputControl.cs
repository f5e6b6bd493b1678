// Stand-in for UnityEngine.InputSystem.InputControl (the engine's input system package): a named
// control of a device, with its path ("/<device>/<control>") and its current actuation; the
// stand-in reads no hardware, so a control only moves when its state is set.
namespace UnityEngine.InputSystem
{
    public abstract class InputControl
    {
        internal float actuation;

        protected InputControl(string name)
        {
            this.name = name;
        }

        public string name { get; }

        public InputDevice device { get; internal set; }

        public string path => device == null || ReferenceEquals(device, this) ? "/" + name : device.path + "/" + name;

        // True for controls computed from others (such as a stick's directions).
        public bool synthetic { get; internal set; }

        public bool IsPressed(float buttonPressPoint = 0f) => actuation >= (buttonPressPoint > 0f ? buttonPressPoint : 0.5f);

        public override string ToString() => path;
    }
}
