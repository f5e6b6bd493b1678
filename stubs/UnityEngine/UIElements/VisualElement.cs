// Stand-in for UnityEngine.UIElements.VisualElement (the engine's UI Toolkit): an element of the tree, with its name, classes,
// children, inline style, layout rectangle (from the panel's layout pass), scheduler and event callbacks. Joining or leaving a
// panel sends AttachToPanelEvent / DetachFromPanelEvent to the element and each descendant. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
    public partial class VisualElement : Focusable, ITransform
    {
        public static readonly string disabledUssClassName = "unity-disabled";

        private static readonly Rect UnlaidRect = new Rect(0f, 0f, float.NaN, float.NaN);

        private readonly List<VisualElement> children = new List<VisualElement>();
        private readonly List<string> classList = new List<string>();
        private VisualElement hierarchyParent;
        private string elementName = string.Empty;
        private InlineStyle inlineStyle;
        private ResolvedStyle resolved;
        private Scheduler scheduler;
        internal List<StyleSheet> styleSheetList;
        private Vector3 transformPosition;
        private Quaternion transformRotation = Quaternion.identity;
        private Vector3 transformScale = Vector3.one;
        private bool enabledSelfValue = true;
        internal Rect layoutRect = UnlaidRect;
        internal bool laidOutInPanel;
        internal bool repaintNeeded = true;
        internal bool activeState;
        internal readonly List<IManipulator> manipulators = new List<IManipulator>();

        public VisualElement()
        {
            focusable = false;
            pickingMode = PickingMode.Position;
        }

        public string name
        {
            get => elementName;
            set => elementName = value;
        }

        public object userData { get; set; }

        public string tooltip { get; set; } = string.Empty;

        public string viewDataKey { get; set; }

        public object dataSource { get; set; }

        public PickingMode pickingMode { get; set; }

        public UsageHints usageHints { get; set; }

        public Action<MeshGenerationContext> generateVisualContent { get; set; }

        public IPanel panel { get; private set; }

        internal Panel elementPanel => panel as Panel;

        public VisualTreeAsset visualTreeAssetSource { get; internal set; }

        public override FocusController focusController => panel?.focusController;

        public override bool canGrabFocus => focusable && panel != null && enabledInHierarchy && visible && resolvedStyle.display != DisplayStyle.None;

        public IStyle style => inlineStyle ??= new InlineStyle(this);

        internal InlineStyle inline => inlineStyle;

        public IResolvedStyle resolvedStyle => resolved ??= new ResolvedStyle(this);

        public IVisualElementScheduler schedule => scheduler ??= new Scheduler(this);

        public VisualElementStyleSheetSet styleSheets => new VisualElementStyleSheetSet(this);

        // The element where Add, Insert and Remove put the children (this element, unless a subclass says otherwise).
        public virtual VisualElement contentContainer => this;

        public VisualElement parent => hierarchyParent;

        public Hierarchy hierarchy => new Hierarchy(this);

        public int childCount => contentContainer == this ? children.Count : contentContainer?.childCount ?? 0;

        public VisualElement this[int key] => contentContainer == this ? children[key] : contentContainer[key];

        public bool visible
        {
            get => resolvedStyle.visibility == Visibility.Visible;
            set => style.visibility = value ? Visibility.Visible : Visibility.Hidden;
        }

        public bool enabledSelf => enabledSelfValue;

        public bool enabledInHierarchy
        {
            get
            {
                for (var element = this; element != null; element = element.hierarchyParent)
                {
                    if (!element.enabledSelfValue)
                        return false;
                }
                return true;
            }
        }

        public void SetEnabled(bool value)
        {
            if (enabledSelfValue == value)
                return;
            enabledSelfValue = value;
            EnableInClassList(disabledUssClassName, !value);
        }

        // The layout rectangle, in the parent's space: NaN sizes until the panel's layout pass has placed the element.
        public Rect layout => layoutRect;

        public Rect contentRect
        {
            get
            {
                var r = layoutRect;
                var s = resolvedStyle;
                float left = s.paddingLeft + s.borderLeftWidth;
                float top = s.paddingTop + s.borderTopWidth;
                return new Rect(left, top, r.width - left - s.paddingRight - s.borderRightWidth, r.height - top - s.paddingBottom - s.borderBottomWidth);
            }
        }

        /// <summary>
        /// Moves the layout rectangle by the translation only; Unity's local bound also applies the
        /// element's rotation and scale.
        /// </summary>
        public Rect localBound => new Rect(layoutRect.x + ResolvedTranslation().x, layoutRect.y + ResolvedTranslation().y, layoutRect.width, layoutRect.height);

        // The layout rectangle in the panel's space.
        public Rect worldBound
        {
            get
            {
                var origin = LocalToWorldPoint(Vector2.zero);
                return new Rect(origin.x, origin.y, layoutRect.width, layoutRect.height);
            }
        }

        public Matrix4x4 worldTransform
        {
            // Only the translation column is set; Unity's world transform also carries each
            // ancestor's rotation and scale.
            get
            {
                var origin = LocalToWorldPoint(Vector2.zero);
                var m = Matrix4x4.identity;
                m.m03 = origin.x;
                m.m13 = origin.y;
                return m;
            }
        }

        public ITransform transform => this;

        Vector3 ITransform.position
        {
            get => transformPosition;
            set => transformPosition = value;
        }

        Quaternion ITransform.rotation
        {
            get => transformRotation;
            set => transformRotation = value;
        }

        Vector3 ITransform.scale
        {
            get => transformScale;
            set => transformScale = value;
        }

        // Classes

        public IEnumerable<string> GetClasses() => classList;

        public void AddToClassList(string className)
        {
            if (string.IsNullOrEmpty(className) || classList.Contains(className))
                return;
            classList.Add(className);
            Transitions.OnClassChanged(this);
        }

        public void RemoveFromClassList(string className)
        {
            if (classList.Remove(className))
                Transitions.OnClassChanged(this);
        }

        public void ToggleInClassList(string className)
        {
            if (ClassListContains(className))
                RemoveFromClassList(className);
            else
                AddToClassList(className);
        }

        public void EnableInClassList(string className, bool enable)
        {
            if (enable)
                AddToClassList(className);
            else
                RemoveFromClassList(className);
        }

        public bool ClassListContains(string cls) => cls != null && classList.Contains(cls);

        /// <summary>
        /// Empties the list without calling Transitions.OnClassChanged, unlike AddToClassList and
        /// RemoveFromClassList; Unity restyles the element after clearing a non-empty class list.
        /// </summary>
        public void ClearClassList() => classList.Clear();

        // Children (through the content container)

        public void Add(VisualElement child)
        {
            if (child == null)
                return;
            var container = contentContainer;
            if (container == null)
                throw new InvalidOperationException("You can't add directly to this VisualElement. Use hierarchy.Add() if you know what you're doing.");
            if (container == this)
                hierarchy.Add(child);
            else
                container.Add(child);
        }

        public void Insert(int index, VisualElement element)
        {
            if (element == null)
                return;
            var container = contentContainer;
            if (container == this)
                hierarchy.Insert(index, element);
            else
                container?.Insert(index, element);
        }

        public void Remove(VisualElement element)
        {
            var container = contentContainer;
            if (container == this)
                hierarchy.Remove(element);
            else
                container?.Remove(element);
        }

        public void RemoveAt(int index)
        {
            var container = contentContainer;
            if (container == this)
                hierarchy.RemoveAt(index);
            else
                container?.RemoveAt(index);
        }

        public void Clear()
        {
            var container = contentContainer;
            if (container == this)
                hierarchy.Clear();
            else
                container?.Clear();
        }

        public VisualElement ElementAt(int index) => this[index];

        public int IndexOf(VisualElement element) => contentContainer == this ? children.IndexOf(element) : contentContainer?.IndexOf(element) ?? -1;

        public IEnumerable<VisualElement> Children() => contentContainer == this ? children.ToArray() : contentContainer?.Children() ?? Array.Empty<VisualElement>();

        public void Sort(Comparison<VisualElement> comp)
        {
            if (contentContainer == this)
                hierarchy.Sort(comp);
            else
                contentContainer?.Sort(comp);
        }

        // Whether child is this element or below it.
        public bool Contains(VisualElement child)
        {
            for (var element = child; element != null; element = element.hierarchyParent)
            {
                if (element == this)
                    return true;
            }
            return false;
        }

        public void RemoveFromHierarchy() => hierarchyParent?.hierarchy.Remove(this);

        public void BringToFront()
        {
            if (hierarchyParent == null)
                return;
            var siblings = hierarchyParent.children;
            siblings.Remove(this);
            siblings.Add(this);
        }

        public void SendToBack()
        {
            if (hierarchyParent == null)
                return;
            var siblings = hierarchyParent.children;
            siblings.Remove(this);
            siblings.Insert(0, this);
        }

        public void PlaceBehind(VisualElement sibling)
        {
            if (sibling == null)
                throw new ArgumentNullException(nameof(sibling));
            if (hierarchyParent == null || sibling.hierarchyParent != hierarchyParent)
                throw new ArgumentException("VisualElements are not siblings");
            var siblings = hierarchyParent.children;
            siblings.Remove(this);
            siblings.Insert(siblings.IndexOf(sibling), this);
        }

        public void PlaceInFront(VisualElement sibling)
        {
            if (sibling == null)
                throw new ArgumentNullException(nameof(sibling));
            if (hierarchyParent == null || sibling.hierarchyParent != hierarchyParent)
                throw new ArgumentException("VisualElements are not siblings");
            var siblings = hierarchyParent.children;
            siblings.Remove(this);
            siblings.Insert(siblings.IndexOf(sibling) + 1, this);
        }

        public T GetFirstAncestorOfType<T>() where T : class
        {
            for (var element = hierarchyParent; element != null; element = element.hierarchyParent)
            {
                if (element is T found)
                    return found;
            }
            return null;
        }

        // Asks for generateVisualContent to run again in the panel's next repaint (nothing is drawn).
        public void MarkDirtyRepaint() => repaintNeeded = true;

        public virtual bool ContainsPoint(Vector2 localPoint) => new Rect(0f, 0f, layoutRect.width, layoutRect.height).Contains(localPoint);

        public virtual bool Overlaps(Rect rectangle) => new Rect(0f, 0f, layoutRect.width, layoutRect.height).Overlaps(rectangle);

        // Disabled elements take no pointer, navigation or keyboard events.
        public override void HandleEvent(EventBase evt)
        {
            if (evt is IInputEvent && !enabledInHierarchy)
                return;
            base.HandleEvent(evt);
        }

        // An inline style value changed: a transition may start, and the element is painted again.
        internal void OnInlineStyleChanged(string property)
        {
            Transitions.OnChanged(this, property);
            MarkDirtyRepaint();
        }

        // Space conversion (no rotation or scale is applied: translations and layout offsets only)

        internal Vector2 ResolvedTranslation()
        {
            var t = resolvedStyle.translate;
            float x = t.x.unit == LengthUnit.Percent ? t.x.value * layoutRect.width / 100f : t.x.value;
            float y = t.y.unit == LengthUnit.Percent ? t.y.value * layoutRect.height / 100f : t.y.value;
            return new Vector2(Finite(x) + transformPosition.x, Finite(y) + transformPosition.y);
        }

        internal Vector2 LocalToWorldPoint(Vector2 p)
        {
            for (var element = this; element != null; element = element.hierarchyParent)
            {
                var offset = element.ResolvedTranslation();
                p.x += Finite(element.layoutRect.x) + offset.x;
                p.y += Finite(element.layoutRect.y) + offset.y;
            }
            return p;
        }

        internal Vector2 WorldToLocalPoint(Vector2 p) => p - LocalToWorldPoint(Vector2.zero);

        private static float Finite(float f) => float.IsNaN(f) || float.IsInfinity(f) ? 0f : f;

        // Panel membership

        internal void SetPanel(IPanel newPanel)
        {
            if (panel == newPanel)
                return;
            var oldPanel = panel;
            var subtree = new List<VisualElement>();
            CollectSubtree(this, subtree);
            if (oldPanel != null)
            {
                foreach (var element in subtree)
                {
                    using (var e = DetachFromPanelEvent.GetPooled(oldPanel, newPanel))
                    {
                        e.target = element;
                        element.SendPanelEvent(e);
                    }
                }
                (oldPanel as Panel)?.OnDetached(this);
            }
            foreach (var element in subtree)
            {
                element.panel = newPanel;
                element.laidOutInPanel = false;
                element.repaintNeeded = true;
            }
            if (newPanel != null)
            {
                foreach (var element in subtree)
                {
                    using (var e = AttachToPanelEvent.GetPooled(oldPanel, newPanel))
                    {
                        e.target = element;
                        element.SendPanelEvent(e);
                    }
                }
            }
        }

        private void SendPanelEvent(EventBase e)
        {
            e.propagationPhase = PropagationPhase.AtTarget;
            e.currentTarget = this;
            HandleEvent(e);
            e.propagationPhase = PropagationPhase.DefaultActionAtTarget;
            HandleEvent(e);
            e.propagationPhase = PropagationPhase.None;
            e.currentTarget = null;
        }

        private static void CollectSubtree(VisualElement root, List<VisualElement> into)
        {
            into.Add(root);
            foreach (var child in root.children)
                CollectSubtree(child, into);
        }

        internal List<VisualElement> HierarchyChildren => children;

        // The physical children of an element, whatever its content container.
        public struct Hierarchy
        {
            private readonly VisualElement owner;

            internal Hierarchy(VisualElement element)
            {
                owner = element;
            }

            public VisualElement parent => owner.hierarchyParent;

            public int childCount => owner.children.Count;

            public VisualElement this[int key] => owner.children[key];

            public void Add(VisualElement child) => Insert(owner.children.Count, child);

            public void Insert(int index, VisualElement child)
            {
                if (child == null)
                    throw new ArgumentException("Cannot insert null child");
                if (child == owner)
                    throw new ArgumentException("Cannot insert element as its own child");
                if (index < 0 || index > owner.children.Count)
                    throw new ArgumentOutOfRangeException(nameof(index), "Index out of range: " + index);
                if (child.hierarchyParent == owner)
                {
                    int current = owner.children.IndexOf(child);
                    owner.children.RemoveAt(current);
                    if (current < index)
                        index--;
                    owner.children.Insert(index, child);
                    return;
                }
                child.RemoveFromHierarchy();
                owner.children.Insert(index, child);
                child.hierarchyParent = owner;
                child.SetPanel(owner.panel);
            }

            public void Remove(VisualElement child)
            {
                if (child == null)
                    throw new ArgumentException("Cannot remove null child");
                if (child.hierarchyParent != owner)
                    throw new ArgumentException("This VisualElement is not my child");
                RemoveAt(owner.children.IndexOf(child));
            }

            public void RemoveAt(int index)
            {
                if (index < 0 || index >= owner.children.Count)
                    throw new ArgumentOutOfRangeException(nameof(index), "Index out of range: " + index);
                var child = owner.children[index];
                child.SetPanel(null);
                owner.children.RemoveAt(index);
                child.hierarchyParent = null;
            }

            public void Clear()
            {
                foreach (var child in owner.children.ToArray())
                {
                    if (child.hierarchyParent == owner)
                        RemoveAt(owner.children.IndexOf(child));
                }
            }

            public int IndexOf(VisualElement element) => owner.children.IndexOf(element);

            public VisualElement ElementAt(int index) => owner.children[index];

            public IEnumerable<VisualElement> Children() => owner.children.ToArray();

            public void Sort(Comparison<VisualElement> comp) => owner.children.Sort(comp);
        }

        // What a UXML file sets on an element of this type (no UXML is read here: only the code's own calls run).
        [Serializable]
        public class UxmlSerializedData : UIElements.UxmlSerializedData
        {
            public override object CreateInstance() => new VisualElement();

            /// <summary>
            /// Sets nothing on obj; Unity's copies the name, classes, tooltip and the other base
            /// attributes that the UXML set.
            /// </summary>
            public override void Deserialize(object obj)
            {
            }
        }
    }
}
