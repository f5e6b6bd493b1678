/*
 * Shows a progress pair for a phase countdown: an icon, a completed value and a total value, with
 * the whole element centred in its parent. SetData replaces all three each time it is called. When
 * a colour is passed, it tints both the icon and the completed value.
 */
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Clubs
{
    public class PhaseCountdownWidgetProgressLabel : UitkTemplateScript
    {
        private readonly Image icon;
        private readonly Label completedLabel;
        private readonly Label totalLabel;
        
        public PhaseCountdownWidgetProgressLabel(VisualElement root) : base(root)
        {
            icon           = root.AssertQ<Image>("Icon");
            completedLabel = root.AssertQ<Label>("Completed");
            totalLabel     = root.AssertQ<Label>("Total");
            
            root.style.alignSelf = Align.Center;
        }

        public void SetData(string completedText, string totalText, string iconPath, Color? valueColor = null)
        {
            // The vector image is loaded from Resources by path. A path that is not found leaves
            // the icon with no image.
            icon.vectorImage   = Resources.Load<VectorImage>(iconPath);
            
            completedLabel.text = completedText;
            totalLabel.text     = totalText;
            
            // Without a colour, the earlier colours stay as they were, including any set by an
            // earlier call. The total label is never recoloured.
            if (valueColor.HasValue)
            {
                completedLabel.style.color = valueColor.Value;
                icon.tintColor             = valueColor.Value;
            }
        }
    }
}
