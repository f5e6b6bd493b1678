// Stand-in for UnityEngine.InputSystem.Layouts.InputDeviceDescription (the engine's input system
// package): what a device reports about itself.
namespace UnityEngine.InputSystem.Layouts
{
    public struct InputDeviceDescription
    {
        public string interfaceName { get; set; }
        public string deviceClass { get; set; }
        public string manufacturer { get; set; }
        public string product { get; set; }
        public string serial { get; set; }
        public string version { get; set; }
        public string capabilities { get; set; }
    }
}
