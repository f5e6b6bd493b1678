// Stand-in for UnityEngine.UIElements.UIDocument (the engine's UI Toolkit): the component that clones its visual tree asset into
// its root element (named after its GameObject, stretched over the panel) and adds that root to the panel of its panel settings,
// ordered by sortingOrder. Enabling builds the root; disabling removes it, and a later enabling builds a new one.
using System.Runtime.CompilerServices;

namespace UnityEngine.UIElements
{
    public sealed class UIDocument : MonoBehaviour
    {
        private PanelSettings m_PanelSettings;
        private VisualTreeAsset m_VisualTreeAsset;
        private float m_SortingOrder;
        private TemplateContainer m_Root;
        private UIDocument m_RootOwner;

        public enum WorldSpaceSizeMode
        {
            Dynamic,
            Fixed
        }

        public PanelSettings panelSettings
        {
            get => m_PanelSettings;
            set
            {
                if (m_PanelSettings == value)
                    return;
                rootVisualElement?.RemoveFromHierarchy();
                m_PanelSettings = value;
                if (live)
                    AddRootToPanel();
            }
        }

        public VisualTreeAsset visualTreeAsset
        {
            get => m_VisualTreeAsset;
            set
            {
                m_VisualTreeAsset = value;
                if (live)
                    RecreateUI();
            }
        }

        public float sortingOrder
        {
            get => m_SortingOrder;
            set
            {
                m_SortingOrder = value;
                if (live)
                    AddRootToPanel();
            }
        }

        /// <summary>
        /// pivot and worldSpaceSizeMode are only stored in this stub, and nothing here reads them,
        /// whereas Unity uses them to place and size a document that is drawn in world space.
        /// </summary>
        public Pivot pivot { get; set; }

        public WorldSpaceSizeMode worldSpaceSizeMode { get; set; }

        public VisualElement rootVisualElement => m_RootOwner == this ? m_Root : null;

        private void OnEnable()
        {
            if (rootVisualElement == null)
                RecreateUI();
            else
                AddRootToPanel();
        }

        private void OnDisable()
        {
            if (rootVisualElement != null)
            {
                m_Root.RemoveFromHierarchy();
                m_Root = null;
            }
        }

        private void RecreateUI()
        {
            rootVisualElement?.RemoveFromHierarchy();
            m_Root = new TemplateContainer(m_VisualTreeAsset != null ? m_VisualTreeAsset.name : null)
            {
                name = gameObject.name,
                pickingMode = PickingMode.Ignore,
                templateSource = m_VisualTreeAsset
            };
            m_RootOwner = this;
            m_Root.StretchToParentSize();
            m_VisualTreeAsset?.CloneTree(m_Root);
            AddRootToPanel();
        }

        private void AddRootToPanel()
        {
            var root = rootVisualElement;
            if (root == null || m_PanelSettings == null)
                return;
            var tree = m_PanelSettings.panel.visualTree;
            root.RemoveFromHierarchy();
            int index = 0;
            var children = tree.hierarchy.Children();
            foreach (var child in children)
            {
                var order = documentOrders.TryGetValue(child, out var o) ? o.Value : 0f;
                if (order > m_SortingOrder)
                    break;
                index++;
            }
            documentOrders.Remove(root);
            documentOrders.Add(root, new StrongBox<float>(m_SortingOrder));
            tree.hierarchy.Insert(index, root);
        }

        // The sorting order of each document root in its panel.
        private static readonly ConditionalWeakTable<VisualElement, StrongBox<float>> documentOrders = new ConditionalWeakTable<VisualElement, StrongBox<float>>();
    }
}
