// Stand-in for UnityEngine.DisplayInfo (the engine): size of the display the window is on.
namespace UnityEngine
{
    public struct DisplayInfo
    {
        public int width;
        public int height;
    }
}
