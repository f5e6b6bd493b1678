// Stand-in for UnityEngine.UIElements.NavigationDeviceType (the engine's UI Toolkit): which device a navigation event came from.
namespace UnityEngine.UIElements
{
    public enum NavigationDeviceType
    {
        Unknown = 0,
        Keyboard = 1,
        NonKeyboard = 2
    }
}
