/*
 * Animates its own height toward the height of its content, so size changes look gradual. Children
 * go into an absolutely positioned content element pinned to the top, left and right, whose
 * geometry changes set the target height. A scheduled item, started on attach, runs on every
 * scheduler pass and steps the current height toward that target.
 */
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Utils
{
    [UxmlElement]
    public partial class SmoothingContainer : VisualElement
    {
        public enum MovementType
        {
            Linear,
            Damp
        }

        public const string ClassName = "smoothing-container";
        public const string ConentContainerClassName = "smoothing-container--conent-container";

        /// <summary>
        /// Children added through the usual API go into content, while hierarchy.Add in the
        /// constructor places content itself directly under this element.
        /// </summary>
        public override VisualElement contentContainer => content;
        private VisualElement content;

        [Header("Smoothing properties")] [UxmlAttribute]
        public MovementType Movement { get; set; } = MovementType.Damp;

        [UxmlAttribute] public float SmoothingSpeed { get; set; } = 100;

        private float currentHeight;
        /// <summary>
        /// Stays NaN until content has been measured, and AnimateHeight does nothing until then.
        /// </summary>
        private float targetHeight = float.NaN;

        public SmoothingContainer()
        {
            AddToClassList(ClassName);

            content = new VisualElement()
            {
                name = "ContentContainer"
            };
            content.AddToClassList(ConentContainerClassName);
            content.style.position = Position.Absolute;
            content.style.left = 0;
            content.style.right = 0;
            content.style.top = 0;
            hierarchy.Add(content);

            RegisterCallback<AttachToPanelEvent>(AttachToPanel);

            content.RegisterCallback<GeometryChangedEvent>(ContentGeometryChanged);
        }

        private void ContentGeometryChanged(GeometryChangedEvent evt)
        {
            if (panel == null || float.IsNaN(content.contentRect.height)) return;
            targetHeight = content.contentRect.height;
        }

        /// <summary>
        /// The ??= keeps a single animation item even if the element is attached again.
        /// </summary>
        private void AttachToPanel(AttachToPanelEvent evt) => animation ??= schedule.Execute(AnimateHeight).Every(0);

        private IVisualElementScheduledItem animation;

        private void AnimateHeight()
        {
            if (float.IsNaN(targetHeight)) return;
            if (float.IsNaN(currentHeight)) currentHeight = 0f;

            // Gaps under 0.3 are left alone, so the height stops changing close to the target.
            if (Mathf.Abs(targetHeight - currentHeight) < 0.3f) return;
            switch (Movement)
            {
                case MovementType.Linear:
                    // Linear moves at most SmoothingSpeed units per second: at speed 100 and 0.016
                    // s per frame, at most 1.6 per pass.
                    currentHeight = Mathf.Clamp(targetHeight, currentHeight - Time.deltaTime * SmoothingSpeed,
                        currentHeight + Time.deltaTime * SmoothingSpeed);
                    break;
                case MovementType.Damp:
                    // Damp closes 1/(deltaTime·speed) of the gap: at 0.016 s and speed 100 that is
                    // 0.625 of it. Lerp clamps fractions above 1 to 1, and a speed of 0 jumps
                    // straight to the target.
                    currentHeight = Mathf.Lerp(currentHeight, targetHeight,
                        SmoothingSpeed == 0 ? 1f : 1f / (Time.deltaTime * SmoothingSpeed));
                    break;
            }

            style.height = currentHeight;
        }
    }
}
