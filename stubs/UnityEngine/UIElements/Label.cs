// Stand-in for UnityEngine.UIElements.Label (the engine's UI Toolkit): a text element.
namespace UnityEngine.UIElements
{
    public class Label : TextElement
    {
        public new static readonly string ussClassName = "unity-label";

        public Label() : this(string.Empty)
        {
        }

        public Label(string text)
        {
            AddToClassList(ussClassName);
            this.text = text;
        }
    }
}
