// Stand-in for UnityEngine.UIElements.TemplateContainer (the engine's UI Toolkit): the element a visual tree asset clones into.
namespace UnityEngine.UIElements
{
    public class TemplateContainer : BindableElement
    {
        public TemplateContainer() : this(null)
        {
        }

        public TemplateContainer(string templateId)
        {
            this.templateId = templateId;
        }

        public string templateId { get; }

        public VisualTreeAsset templateSource { get; internal set; }
    }
}
