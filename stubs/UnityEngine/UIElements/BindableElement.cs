// Stand-in for UnityEngine.UIElements.BindableElement (the engine's UI Toolkit): an element with a binding path (kept; nothing
// binds it to serialized data).
namespace UnityEngine.UIElements
{
    public class BindableElement : VisualElement
    {
        public string bindingPath { get; set; }
    }
}
