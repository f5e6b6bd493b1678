// Stand-in for UnityEngine.UIElements.ITextEdition (the engine's UI Toolkit): the editing settings of a text field.
namespace UnityEngine.UIElements
{
    public interface ITextEdition
    {
        bool multiline { get; set; }

        bool isReadOnly { get; set; }

        int maxLength { get; set; }

        string placeholder { get; set; }

        bool hidePlaceholderOnFocus { get; set; }
    }
}
