// Stand-in for UnityEngine.UIElements.Justify (the engine's UI Toolkit): placement along the main axis.
namespace UnityEngine.UIElements
{
    public enum Justify
    {
        FlexStart,
        Center,
        FlexEnd,
        SpaceBetween,
        SpaceAround,
        SpaceEvenly
    }
}
