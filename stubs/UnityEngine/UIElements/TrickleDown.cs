// Stand-in for UnityEngine.UIElements.TrickleDown (the engine's UI Toolkit): whether a callback runs on the way down to the target or at the target and on the way up.
namespace UnityEngine.UIElements
{
    public enum TrickleDown
    {
        NoTrickleDown = 0,
        TrickleDown = 1
    }
}
