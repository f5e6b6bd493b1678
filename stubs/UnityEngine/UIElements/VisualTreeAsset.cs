// Stand-in for UnityEngine.UIElements.VisualTreeAsset (the engine's UI Toolkit): a UXML asset; cloning it gives a tree of
// elements. No .uxml file is read, so an asset clones into an empty template container.
namespace UnityEngine.UIElements
{
    public class VisualTreeAsset : ScriptableObject
    {
        public TemplateContainer Instantiate() => CloneTree();

        public TemplateContainer CloneTree()
        {
            var container = new TemplateContainer(name) { templateSource = this };
            CloneTree(container);
            return container;
        }

        // Adds the asset's elements to target (none, for an asset with no content).
        public void CloneTree(VisualElement target)
        {
            if (target == null)
                throw new System.ArgumentNullException(nameof(target));
            target.visualTreeAssetSource = this;
        }
    }
}
