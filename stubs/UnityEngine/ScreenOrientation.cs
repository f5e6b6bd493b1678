// Stand-in for UnityEngine.ScreenOrientation (the engine): the orientations of the screen.
namespace UnityEngine
{
    public enum ScreenOrientation
    {
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5
    }
}
