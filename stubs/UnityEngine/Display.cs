// Stand-in for UnityEngine.Display (the engine): the one headless display, as large as the Screen.
namespace UnityEngine
{
    public class Display
    {
        public static Display[] displays { get; } = { new Display() };

        public int systemWidth => Screen.width;
        public int systemHeight => Screen.height;
    }
}
