// Stand-in for UnityEngine.UIElements.LineCap (the engine's UI Toolkit): how a stroked line ends.
namespace UnityEngine.UIElements
{
    public enum LineCap
    {
        Butt,
        Round
    }
}
