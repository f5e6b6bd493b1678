// Stand-in for UnityEngine.UIElements.LengthUnit (the engine's UI Toolkit): the unit of a length.
namespace UnityEngine.UIElements
{
    public enum LengthUnit
    {
        Pixel,
        Percent
    }
}
