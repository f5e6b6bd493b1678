// Stand-in for UnityEngine.UIElements.TimeUnit (the engine's UI Toolkit): the unit of a time value.
namespace UnityEngine.UIElements
{
    public enum TimeUnit
    {
        Second,
        Millisecond
    }
}
