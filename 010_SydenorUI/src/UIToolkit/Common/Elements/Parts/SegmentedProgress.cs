/*
 * Fills the "ProgressElements" container in one of two forms: a count of styled segments with the
 * first ones marked "on", or one ProgressBar per fractional value. Each SetProgress call clears
 * earlier content first. The element stays hidden until a call supplies at least one segment.
 */
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Parts {
    public class SegmentedProgress : UitkTemplateScript {
        private const string SegmentElementClassName = "tile__progress__element";
        private readonly VisualElement elements;

        public SegmentedProgress(VisualElement root) : base(root) {
            elements = root.AssertQ("ProgressElements");
            // Removes whatever children the template held, so only segments built by SetProgress
            // are ever shown.
            elements.Clear();

            SetDisplay(false);
        }

        public void SetProgress(int totalSegments, int filledSegments) {
            elements.Clear();

            if (totalSegments <= 0) {
                SetDisplay(false);
                return;
            }

            for (int i = 0; i < totalSegments; i++) {
                VisualElement segment = new();
                segment.AddToClassList(SegmentElementClassName);
                // Example: totalSegments 5 and filledSegments 2 give five segments, and the first
                // two carry "on". If filledSegments exceeds the total, every segment is marked.
                segment.EnableInClassList("on", i < filledSegments);
                elements.Add(segment);
            }

            SetDisplay(true);
        }

        public void SetProgress(params float[] progressSegments) {
            elements.Clear();

            if (progressSegments == null || progressSegments.Length == 0) {
                SetDisplay(false);
                return;
            }

            foreach (float progress in progressSegments) {
                // Values are fractions scaled to the bar's default 0 to 100 range, so 0.25 shows
                // as 25.
                ProgressBar progressBar = new() { title = null, value = progress * 100 };
                elements.Add(progressBar);
            }
            SetDisplay(true);
        }
    }
}
