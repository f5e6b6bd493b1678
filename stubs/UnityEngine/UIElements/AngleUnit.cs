// Stand-in for UnityEngine.UIElements.AngleUnit (the engine's UI Toolkit): the unit of an angle.
namespace UnityEngine.UIElements
{
    public enum AngleUnit
    {
        Degree,
        Gradian,
        Radian,
        Turn
    }
}
