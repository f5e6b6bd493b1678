// Stand-in for UnityEngine.InputSystem.HID.HID (the engine's input system package): a generic HID
// device that no specific layout covers.
namespace UnityEngine.InputSystem.HID
{
    public class HID : InputDevice
    {
        public HID() : base("HID")
        {
        }
    }
}
