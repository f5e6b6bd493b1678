// Stand-in for UnityEngine.UIElements.WhiteSpace (the engine's UI Toolkit): whether text wraps.
namespace UnityEngine.UIElements
{
    public enum WhiteSpace
    {
        Normal,
        NoWrap,
        PreWrap
    }
}
