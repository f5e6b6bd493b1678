// Stand-in for UnityEngine.Device.Screen (the engine): the device's screen, here UnityEngine.Screen.
namespace UnityEngine.Device
{
    /// <summary>
    /// Unlike Unity, ignores the Device Simulator.
    /// </summary>
    public static class Screen
    {
        public static int width => UnityEngine.Screen.width;
        public static int height => UnityEngine.Screen.height;
        public static float dpi => UnityEngine.Screen.dpi;
        public static Rect safeArea => UnityEngine.Screen.safeArea;
        public static DisplayInfo mainWindowDisplayInfo => UnityEngine.Screen.mainWindowDisplayInfo;

        public static ScreenOrientation orientation
        {
            get => UnityEngine.Screen.orientation;
            set => UnityEngine.Screen.orientation = value;
        }
    }
}
