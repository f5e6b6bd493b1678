/*
 * Sets up a dismissible panel in which a click on either the close button or the background hides
 * the whole root. The label's font size is set once, at construction, from the screen height.
 */
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;

namespace Sydenor.UI.UIToolkit.Training.BelsadexCredits
{
    public class BelsadexDataAttributionWidget : Sydenor.UI.UIToolkit.Common.Elements.Utils.UitkTemplateScript, Sydenor.UI.UIToolkit.Training.Customization.ITrainingScreenWidget
    {
        private readonly UnityEngine.UIElements.VisualElement background;
        private readonly UnityEngine.UIElements.Button closeButton;
        
        /// <summary>
        /// The font is ReferenceFontSize at this screen height and scales linearly with height,
        /// then is clamped to the MinFontSize to MaxFontSize range.
        /// </summary>
        private const float ReferenceScreenHeight = 1080f;
        private const int ReferenceFontSize = 26;
        private const int MinFontSize = 22;
        private const int MaxFontSize = 32;

        public BelsadexDataAttributionWidget(UnityEngine.UIElements.VisualElement root) : base(root)
        {
            background = root.AssertQ<UnityEngine.UIElements.VisualElement>("Background");
            closeButton = root.AssertQ<UnityEngine.UIElements.Button>("CloseButton");
            
            // Setup click handlers
            closeButton?.Clicked(Hide);
            background?.Clicked(Hide);
            
            // Scale font size based on screen resolution
            var label = root.AssertQ<UnityEngine.UIElements.Label>("Label");
            // Screen.height is read only here, so a later change of resolution does not rescale
            // the label. Examples: 1440 px gives 26 × 1.333 ≈ 34.7, clamped to 32; 720 px gives ≈
            // 17.3, raised to 22.
            float scale = UnityEngine.Screen.height / ReferenceScreenHeight;
            label.style.fontSize = UnityEngine.Mathf.Clamp(ReferenceFontSize * scale, MinFontSize, MaxFontSize);
        }

        private void Hide()
        {
            // Hides through display instead of removing the element, so the panel stays in the
            // tree and can be shown again by setting its display.
            Root.SetDisplay(false);
        }
    }
}
