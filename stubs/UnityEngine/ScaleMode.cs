// Stand-in for UnityEngine.ScaleMode (the engine): how an image fits its rectangle.
namespace UnityEngine
{
    public enum ScaleMode
    {
        StretchToFill = 0,
        ScaleAndCrop = 1,
        ScaleToFit = 2
    }
}
