using System;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Utils
{
    /// <summary>
    /// In essence a poor man's container query element
    /// </summary>
    [UxmlElement]
    public partial class SizeClassTrigger : VisualElement
    {
        public const string UxmlTypeName = "size-class-trigger";

        public enum ComparisonType
        {
            /// <summary>
            /// Max width or height of the element itself
            /// </summary>
            MyselfPx,
            /// <summary>
            /// Width or height of the elements compared to parent
            /// </summary>
            MyselfPercent,
            /// <summary>
            /// Max width or height of parent element
            /// </summary>
            ParentPx,
            /// <summary>
            /// Width or height of the parent element compared to parent of the parent
            /// </summary>
            ParentPercent,
            /// <summary>
            /// Max width or height of the whole screen
            /// </summary>
            ScreenPx,
            /// <summary>
            /// Width or height of the element compared to the widh or heigh of the whole screen
            /// </summary>
            PercentOfScreen,
        }

        /// <summary>
        /// If two elements are wrapped in this, after change the parents size triggers callback, and the size calculation is done
        /// on the final size after the parent's size is changed</summary>
        private ComparisonType type;
        [Header("Class trigger properties")]
        [UxmlAttribute]
        public ComparisonType Type { get => type; set { type = value; GeometryChanged(null); } }

        [UxmlAttribute]
        [Tooltip("Switches class when the width exceeds this value, -1 = ignore")]
        public float Width { get; set; } = -1;

        [UxmlAttribute]
        [Tooltip("Switches class when the height exceeds this value, -1 = ignore")]
        public float Height { get; set; } = -1;

        [UxmlAttribute]
        public string ClassName { get; set; } = "trigerred";

        [UxmlAttribute]
        [Tooltip("Invert the class on/off logic")]
        public bool Inverse { get; set; }

        [UxmlAttribute]
        [Multiline]
        [Tooltip("Developer note explaining use of this element")]
        public string Note { get; set; }

        private VisualElement trackingParent;
        private VisualElement trackingGrandParent;
        private VisualElement trackingScreen;

        public SizeClassTrigger()
        {
            AddToClassList(UxmlTypeName);

            // Own geometry changes cover the Myself types; other element events are hooked in
            // CheckRegisteredCallbacks.
            RegisterCallback<GeometryChangedEvent>(GeometryChanged);
        }

        /// <summary>
        /// Re-run on every geometry change so that reparenting moves the subscriptions to the new
        /// parent, grandparent or screen element and drops the old ones.
        /// </summary>
        private void CheckRegisteredCallbacks()
        {
            // screen size tracking
            switch (Type)
            {
                case ComparisonType.ScreenPx:
                case ComparisonType.PercentOfScreen:
                    var screen = LocateScreenBackground();
                    // Comparing before switching keeps a single registration per tracked element,
                    // since this runs on every resize.
                    if (trackingScreen != screen)
                    {
                        trackingScreen?.UnregisterCallback<GeometryChangedEvent>(GeometryChanged);
                        trackingScreen = screen;
                        trackingScreen?.RegisterCallback<GeometryChangedEvent>(GeometryChanged);
                    }
                    break;
            }

            // parent size tracking
            switch (Type)
            {
                case ComparisonType.ParentPx:
                case ComparisonType.ParentPercent:
                case ComparisonType.MyselfPercent:
                    if(trackingParent != parent)
                    {
                        trackingParent?.UnregisterCallback<GeometryChangedEvent>(GeometryChanged);
                        trackingParent = parent;
                        trackingParent?.RegisterCallback<GeometryChangedEvent>(GeometryChanged);
                    }
                    break;
            }

            if (Type == ComparisonType.ParentPercent)
            {
                if(trackingGrandParent != parent?.parent)
                {
                    trackingGrandParent?.UnregisterCallback<GeometryChangedEvent>(GeometryChanged);
                    trackingGrandParent = parent?.parent;
                    trackingGrandParent?.RegisterCallback<GeometryChangedEvent>(GeometryChanged);
                }
            }
        }

        private void GeometryChanged(GeometryChangedEvent _)
        {
            var className = ClassName.Trim();
            // Only one leading dot is stripped, so ".wide" and "wide" name the same class; an
            // all-blank or "." name disables the trigger.
            className = className.StartsWith('.') ? className[1..] : className;
            if (string.IsNullOrEmpty(className))
            {
                // No class specified, do nothing
                return;
            }

            // make sure our callbacks are properly registered with the backup elements
            CheckRegisteredCallbacks();

            var size = GetComparisonSize();
            // A null size means the reference element is not attached yet; the class is left
            // unchanged until a later geometry event.
            if(size is null)
            {
                // Probably parent is not set yet
                return;
            }

            // when condition == true, apply the class
            var widthTriggered = Width > -1 && size.Value.x > Width;
            var heightTriggered = Height > -1 && size.Value.y > Height;
            // XOR with Inverse flips the result, so with Inverse set the class is present while
            // neither limit is exceeded and removed once either is.
            EnableInClassList(className, Inverse ^ (widthTriggered || heightTriggered));
        }

        /// <summary>
        /// Percent types yield a ratio, not a percentage: 300 wide inside a 600 wide content rect
        /// gives 0.5, so Width must be 0.5 rather than 50.
        /// </summary>
        private Vector2? GetComparisonSize() => Type switch
        {
            ComparisonType.MyselfPx => layout.size,
            ComparisonType.MyselfPercent => trackingParent is null ? null : layout.size / trackingParent.contentRect.size,
            ComparisonType.ParentPx => trackingParent is null ? null : trackingParent.contentRect.size,
            ComparisonType.ParentPercent => trackingGrandParent is null ? null : trackingParent.contentRect.size / trackingGrandParent.contentRect.size,
            ComparisonType.ScreenPx => trackingScreen?.layout.size,
            ComparisonType.PercentOfScreen => trackingScreen is null ? null : layout.size / trackingScreen.layout.size,
            _ => throw new NotImplementedException($"Comparison type {Type} is not implemented."),
        };

        /// <summary>
        /// This is extremely hacky, but we need to find the screen background element to calculate percentage of screen
        /// </summary>
        /// <returns></returns>
        private VisualElement LocateScreenBackground()
        {
            VisualElement el = this;
            while (el != null)
            {
                if (el.name == "ScreenBackground")
                {
                    return el;
                }
                el = el.parent;
            }
            return null;
        }
    }
}
