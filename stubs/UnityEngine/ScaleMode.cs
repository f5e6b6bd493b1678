// Stand-in for UnityEngine.ScaleMode (the engine): how an image is fitted into its box.
namespace UnityEngine
{
    public enum ScaleMode
    {
        StretchToFill = 0,
        ScaleAndCrop = 1,
        ScaleToFit = 2
    }
}
