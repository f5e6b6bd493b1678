// Stand-in for UnityEngine.UIElements.FlexDirection (the engine's UI Toolkit): the main axis of a container.
namespace UnityEngine.UIElements
{
    public enum FlexDirection
    {
        Column,
        ColumnReverse,
        Row,
        RowReverse
    }
}
