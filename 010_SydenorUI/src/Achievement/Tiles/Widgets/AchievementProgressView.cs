/*
 * Extends the progress bar with a bold label reading current value, target and unit, for example
 * "3 / 10 km", kept vertically centered near the bar's left edge.
 */
using PeldaRia.UI;
using PeldaRia.Utils;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Common.Views;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Sydenor.UI.Common.Tiles.Widgets;
using static Sydenor.UI.Common.Consts.Colors;

namespace Sydenor.UI.Achievement.Tiles.Widgets
{
    public class AchievementProgressView : ProgressBarView
    {
        protected override float DefaultHeight { get; } = 20f;

        private UILabel progressLabel;
        
        protected override void Initialize()
        {
            base.Initialize();
            progressLabel = LabelFactory.Design3.Create(transform, "progressLabel", LabelStyles.Text14Bold, Design3.Text.Default);
        }

        public void Set(float percent, string currentValue, string targetValue, string unit)
        {
            // Fills the bar through the base Set, then rewrites the label and marks the view for
            // layout.
            Set(percent);
            progressLabel.Text = $"{currentValue} / {targetValue} {unit}";
            NeedsLayoutChildren = true;
        }
        
        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            TrimHeight();
            // Moved to the last sibling so the label is drawn over the bar's other children.
            progressLabel.SetAsLastSibling();
            progressLabel.TrimSize();
            progressLabel.CenterY = Height / 2;
            progressLabel.Left = 8;
        }
    }
}
