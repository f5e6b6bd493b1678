/*
 * Input device kinds, with None as the zero default.
 */
namespace Sydenor.UI.Input
{
    public enum HidDeviceType
    {
        None,
        Gamepad,
        Keyboard,
        Hid
    }
}
