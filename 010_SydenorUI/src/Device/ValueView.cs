/*
 * Fixed-size 144×108 tile for one reading: a large value label near the top and a smaller unit
 * label near the bottom, over an inset background. It starts hidden and only shows once Set
 * receives both a value and a unit.
 */
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;
using UnityEngine;


namespace Sydenor.UI.Device
{
    /// <summary>
    /// A view that displays a value and a unit below.
    /// </summary>
    public class ValueView : UIView
    {
        const int ViewWidth = 144;
        const int ViewHeight = 108;
        const int Inset = 16;
        
        private UILabel valueLabel;
        private UILabel unitLabel;

        protected override void Initialize()
        {
            base.Initialize();

            this.Height = ViewHeight;
            this.Width = ViewWidth;
            this.BackgroundColor = Colors.Design3.Background.Inset;

            valueLabel = LabelFactory.Design3.Create(base.transform, nameof(valueLabel), LabelStyles.Text40ExtraBold, Colors.Design3.Text.Default);
            // Width is already 144 here because it is set above, so both labels span the full
            // tile.
            valueLabel.Width = Width;
            valueLabel.Height = 48;
            valueLabel.Alignment = TextAnchor.MiddleCenter;

            this.unitLabel = LabelFactory.Design3.Create(base.transform, nameof(this.unitLabel), LabelStyles.Text20Bold,
                Colors.Design3.Text.Default);

            this.unitLabel.Width = Width;
            this.unitLabel.Height = 24;
            this.unitLabel.Alignment = TextAnchor.MiddleCenter;

            this.Hidden = true;
        }
        
        public void Set(string value, string unit)
        {
            // If either part is null or empty, the whole tile is hidden; for example, Set("N/A",
            // null) stays hidden. The labels still take the new text.
            this.Hidden = string.IsNullOrEmpty(value) || string.IsNullOrEmpty(unit);

            this.valueLabel.Text = value;
            this.unitLabel.Text = unit;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // Both labels are centred at x 72. The 48-high value label spans 16–64, and the
            // 24-high unit label spans 68–92.
            valueLabel.CenterX = Width / 2;
            valueLabel.Top = Inset;

            this.unitLabel.CenterX = Width / 2;
            this.unitLabel.Bottom = Height - Inset;
        }
    }
}
