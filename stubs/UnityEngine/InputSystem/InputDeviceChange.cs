// Stand-in for UnityEngine.InputSystem.InputDeviceChange (the engine's input system package): what
// happened to a device.
namespace UnityEngine.InputSystem
{
    public enum InputDeviceChange
    {
        Added,
        Removed,
        Disconnected,
        Reconnected,
        Enabled,
        Disabled,
        UsageChanged,
        ConfigurationChanged,
        SoftReset,
        HardReset
    }
}
