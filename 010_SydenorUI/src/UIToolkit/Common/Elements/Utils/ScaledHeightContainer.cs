using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Utils
{
    [UxmlElement("ScaledHeightContainer")]
    public partial class ScaledHeightContainer : VisualElement
    {
        [UxmlAttribute("target-height")]
        public float TargetHeight
        {
            get => targetHeight;
            set
            {
                if (targetHeight == value) return;
                targetHeight = value;
                UpdateSize();
            }
        }

        private float targetHeight;

        public ScaledHeightContainer()
        {
            RegisterCallback<AttachToPanelEvent>(AttachToPanelEvent);
            RegisterCallback<DetachFromPanelEvent>(DetachFromPanelEvent);
        }

        private void AttachToPanelEvent(AttachToPanelEvent evt)
        {
            RegisterCallback<GeometryChangedEvent>(UpdateSize);
            UpdateSize();
        }

        private void DetachFromPanelEvent(DetachFromPanelEvent evt) =>
            UnregisterCallback<GeometryChangedEvent>(UpdateSize);

        /// <summary>
        /// Scales the single child down to fit: a height of 150 with a target of 300 gives scale
        /// 0.5. It is never scaled up, and the child returns to full size once the height reaches
        /// the target.
        /// </summary>
        private void UpdateSize(GeometryChangedEvent _ = null)
        {
            // Skips zero, NaN, infinite or subnormal heights, which occur before layout.
            if (!float.IsNormal(resolvedStyle.height) || resolvedStyle.height < 0f) return;

            if (TargetHeight < 1f) return;

            // Applies only when there is exactly one child; otherwise nothing is changed.
            if (childCount != 1) return;

            var child = ElementAt(0);

            if (resolvedStyle.height < TargetHeight)
            {
                var scaler = resolvedStyle.height / TargetHeight;
                child.style.scale = new StyleScale(Vector2.one * scaler);
            }
            else
            {
                child.style.scale = StyleKeyword.Null;
            }
        }
    }
}
