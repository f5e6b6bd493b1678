// Stand-in for UnityEngine.UIElements.BackgroundSizeType (the engine's UI Toolkit): how a background image is sized.
namespace UnityEngine.UIElements
{
    public enum BackgroundSizeType
    {
        Length,
        Cover,
        Contain
    }
}
