// Stand-in for the engine's UI Toolkit runtime panel (internal to the engine): the root element that the UI documents of one
// PanelSettings join, its focus controller, and its frame update (layout pass with GeometryChangedEvents, then the repaint
// calls of generateVisualContent; nothing is drawn). Its size is the screen's, divided by the panel settings' scale.
using System;
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
    internal sealed class Panel : IPanel
    {
        private const int MaxLayoutPasses = 5;

        internal static readonly List<Panel> All = new List<Panel>();

        public Panel(PanelSettings settings)
        {
            this.settings = settings;
            focusController = new FocusController(this);
            visualTree = new VisualElement { name = (settings != null ? settings.name : "Panel") + "-root", pickingMode = PickingMode.Ignore };
            visualTree.SetPanel(this);
            All.Add(this);
        }

        internal readonly PanelSettings settings;

        public VisualElement visualTree { get; }

        public FocusController focusController { get; }

        public ContextType contextType => ContextType.Player;

        internal float scale => settings != null ? settings.ResolveScale(new Vector2(Screen.width, Screen.height)) : 1f;

        internal Vector2 size => new Vector2(Screen.width / scale, Screen.height / scale);

        public VisualElement Pick(Vector2 point) => Pick(visualTree, point);

        private static VisualElement Pick(VisualElement element, Vector2 point)
        {
            if (element.resolvedStyle.display == DisplayStyle.None || element.resolvedStyle.visibility == Visibility.Hidden)
                return null;
            var children = element.HierarchyChildren;
            for (int i = children.Count - 1; i >= 0; i--)
            {
                var picked = Pick(children[i], point);
                if (picked != null)
                    return picked;
            }
            if (element.pickingMode == PickingMode.Position && element.worldBound.Contains(point))
                return element;
            return null;
        }

        internal void OnDetached(VisualElement element) => focusController.OnElementDetached(element);

        internal void Update()
        {
            for (int pass = 0; pass < MaxLayoutPasses; pass++)
            {
                var changed = new List<(VisualElement element, Rect oldRect)>();
                LayoutPass.Run(this, changed);
                if (changed.Count == 0)
                    break;
                foreach (var (element, oldRect) in changed)
                {
                    if (element.panel != this)
                        continue;
                    using (var e = GeometryChangedEvent.GetPooled(oldRect, element.layout))
                    {
                        e.target = element;
                        element.SendEvent(e);
                    }
                }
            }
            Repaint(visualTree);
        }

        private static void Repaint(VisualElement element)
        {
            if (element.resolvedStyle.display == DisplayStyle.None)
                return;
            if (element.repaintNeeded)
            {
                element.repaintNeeded = false;
                if (element.generateVisualContent != null)
                {
                    try
                    {
                        element.generateVisualContent(new MeshGenerationContext(element));
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
            foreach (var child in element.HierarchyChildren.ToArray())
                Repaint(child);
        }
    }
}
