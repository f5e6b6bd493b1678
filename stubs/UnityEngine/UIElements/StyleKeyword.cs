// Stand-in for UnityEngine.UIElements.StyleKeyword (the engine's UI Toolkit): the keyword of a style value (Undefined: a value is given; Null: no inline value).
namespace UnityEngine.UIElements
{
    public enum StyleKeyword
    {
        Undefined,
        Null,
        Auto,
        None,
        Initial
    }
}
