/*
 * Spacer that, for MinimumOffsetFromTop, sizes itself so its bottom edge sits at least Size below
 * its parent's top, and recomputes this on each geometry change.
 */
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Utils
{
    [UxmlElement]
    public partial class SpecialSpacer : VisualElement
    {
        public enum SpacerType
        {
            None,
            MinimumOffsetFromTop,
        }

        [Header("Spacer properties")]
        [UxmlAttribute]
        public SpacerType Type { get; set; }

        [UxmlAttribute] public float Size { get; set; }

        [Multiline]
        [Tooltip("Developer note explaining use of this element")]
        [UxmlAttribute]
        public string Note { get; set; }

        public SpecialSpacer() => RegisterCallback<GeometryChangedEvent>(GeometryChanged);

        private void GeometryChanged(GeometryChangedEvent evt)
        {
            // Clearing both first means type None or an unmeasured parent leaves the element at
            // its stylesheet size.
            style.height = StyleKeyword.Null;
            style.width = StyleKeyword.Null;
            if (parent == null || panel == null || float.IsNaN(parent.contentRect.height) ||
                parent.contentRect.height < 0f) return;

            switch (Type)
            {
                case SpacerType.None:
                    return;
                case SpacerType.MinimumOffsetFromTop:
                    // With Size 120, a spacer starting at y 80 gets height 40; starting at 150 it
                    // gets 0.
                    style.height = Mathf.Clamp(Size - layout.yMin, 0f, float.MaxValue);
                    break;
            }
        }
    }
}
