// Stand-in for UnityEngine.UIElements.IStyleValue<T> (the engine's UI Toolkit): a style value: a value or a keyword.
namespace UnityEngine.UIElements
{
    public interface IStyleValue<T>
    {
        T value { get; set; }

        StyleKeyword keyword { get; set; }
    }
}
