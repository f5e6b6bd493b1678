/*
 * Draws an absolutely positioned border rectangle around a target element, placed in this
 * element's parent's coordinate space, to highlight navigation focus. Setting Target or Visible
 * repositions the rectangle and raises OnFocusChanged with the current and previous target. After
 * the element is attached to a panel, an update scheduled every tick follows the target while the
 * rectangle is visible and a target is set. If the target contains a descendant with the
 * focus-target class that is displayed and visible, the first such descendant is framed instead of
 * the target. When no frame can be placed, the rectangle hides itself through the Visible setter.
 */
using System;
using System.Linq;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements {
    [UxmlElement("NavigationHighlightRect")]
    public partial class NavigationHighlightRect : VisualElement {
        public const string FocusSubTargetUssClassName = "navigation-focus-target";
        public const string UssClassName = "navigation-highlight-rect";

        private VisualElement target;
        /// <summary>
        /// This is raised from UpdateVisibility. When a Target change hides a visible rectangle,
        /// two events fire: first {Target, Target, false} from the nested Visible setter, then
        /// {Target, previous, false}.
        /// </summary>
        public Action<SelectionEvent> OnFocusChanged { get; set; }

        private bool isVisible;
        private int thickness = 6;
        private Color color = new(0.31f, 0.67f, 1f);

        public VisualElement Target {
            get => target;
            set {
                if (target == value) {
                    return;
                }

                var prevTarget = target;
                target = value;
                UpdateVisibility(prevTarget);
            }
        }

        public VisualElement VisualTarget { get; private set; }

        public bool Visible {
            get => isVisible;
            set {
                if (isVisible == value) {
                    return;
                }

                isVisible = value;
                this.SetVisible(value);
                UpdateVisibility(Target);
            }
        }

        public int Thickness {
            get => thickness;
            set {
                if (thickness == value) {
                    return;
                }

                thickness = value;
                // The border is drawn thickness pixels wide, and SetPositionToTarget grows the
                // rectangle by the same amount on each side, so the border sits just outside the
                // target.
                style.borderRightWidth = style.borderTopWidth = style.borderLeftWidth = style.borderBottomWidth = value;
                UpdatePosition();
            }
        }

        public Color Color {
            get => color;
            set {
                if (color == value) {
                    return;
                }

                color = value;
                style.borderRightColor = style.borderTopColor = style.borderLeftColor = style.borderBottomColor = color;
            }
        }

        public NavigationHighlightRect() {
            pickingMode = PickingMode.Ignore;
            this.DeactivateChildrenPicking();

            AddToClassList(UssClassName);
            this.SetVisible(false);

            RegisterCallback<AttachToPanelEvent>(AttachToPanel);

            style.borderRightWidth = style.borderTopWidth = style.borderLeftWidth = style.borderBottomWidth = thickness;
            style.borderRightColor = style.borderTopColor = style.borderLeftColor = style.borderBottomColor = color;
            style.position = Position.Absolute;
            style.left = 0;
            style.top = 0;
            style.width = 0;
            style.height = 0;
        }

        private void AttachToPanel(AttachToPanelEvent evt) {
            // The ??= stops a second scheduled item from being created when the element attaches
            // again. Every(0) runs the update on every scheduler tick.
            scheduledUpdate ??= schedule.Execute(Update).Every(0);
        }

        private IVisualElementScheduledItem scheduledUpdate;

        private void Update() {
            // Nothing is tracked while the rectangle is hidden or has no target. A null Target is
            // still handled once by its setter, which hides the rectangle.
            if (target == null || !isVisible) {
                return;
            }

            UpdatePosition();
        }

        private void UpdateVisibility(VisualElement prevTarget) {
            UpdatePosition();
            OnFocusChanged?.Invoke(
                new SelectionEvent {
                    IsHighlighted = isVisible,
                    Target = Target,
                    PreviousTarget = prevTarget
                });
        }

        private void UpdatePosition() {
            UpdateVisualTarget();
            if (!SetPositionToTarget()) {
                // The recursion ends here. Visible = false calls UpdateVisibility, which calls
                // UpdatePosition again, and on that second pass the Visible setter returns early
                // because the value is already false.
                Visible = false;
            }
        }

        private void UpdateVisualTarget() {
            // The target must be in this element's own panel. Otherwise VisualTarget becomes null,
            // SetPositionToTarget returns false, and the rectangle hides.
            if (target?.panel == null || target.panel != panel) {
                VisualTarget = null;
                return;
            }

            var focusSubTargets = target.Query(null, FocusSubTargetUssClassName).ToList();
            // The first sub-target that is displayed in its hierarchy and visible wins. If there
            // is none, the whole target is framed.
            VisualTarget = focusSubTargets.FirstOrDefault(x => x.GetDisplayInHierarchy()
                                                               && x.visible) ?? target;
        }

        private bool SetPositionToTarget() {
            if (VisualTarget?.panel == null) {
                return false;
            }

            // The target's layout rectangle is converted from its parent's space into the space
            // that this element's left and top refer to. For example, l = (100, 50, 200, 40) with
            // thickness 6 gives left 94, top 44, width 212 and height 52.
            var l = VisualTarget.parent.ChangeCoordinatesTo(parent, VisualTarget.layout);
            style.left = l.x - thickness;
            style.top = l.y - thickness;
            style.width = l.width + thickness + thickness;
            style.height = l.height + thickness + thickness;
            // The average ratio of converted size to resolved size scales the corner radii into
            // the same space. Adding thickness keeps the outer curve concentric. For example, a
            // ratio of 1, a radius of 8 and thickness 6 give a radius of 14.
            float adaptedRadiusMultiplier = (l.height / VisualTarget.resolvedStyle.height
                                             + l.width / VisualTarget.resolvedStyle.width)
                                            / 2;
            style.borderBottomLeftRadius = VisualTarget.resolvedStyle.borderBottomLeftRadius * adaptedRadiusMultiplier
                                           + thickness;
            style.borderBottomRightRadius = VisualTarget.resolvedStyle.borderBottomRightRadius * adaptedRadiusMultiplier
                                            + thickness;
            style.borderTopLeftRadius = VisualTarget.resolvedStyle.borderTopLeftRadius * adaptedRadiusMultiplier
                                        + thickness;
            style.borderTopRightRadius = VisualTarget.resolvedStyle.borderTopRightRadius * adaptedRadiusMultiplier
                                         + thickness;
            return true;
        }

        /// <summary>
        /// The payload passed to OnFocusChanged. IsHighlighted copies isVisible at the moment the
        /// event is raised.
        /// </summary>
        public struct SelectionEvent {
            public VisualElement Target;
            public VisualElement PreviousTarget;
            public bool IsHighlighted;
        }
    }
}
