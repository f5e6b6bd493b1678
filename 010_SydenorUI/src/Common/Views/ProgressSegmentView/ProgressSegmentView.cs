/*
 * Two progress bar views behind the same IProgressSegment interface: one is a progress bar itself,
 * the other wraps a bar and can show completed and total counts to its right. Both map the
 * complete colour to the fill view and the incomplete colour to the bar's background. Both draw
 * pill-shaped ends by giving the bar the largest corner radius and the fill a radius of half its
 * height.
 */
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Common.Consts;
using PeldaRia.UI;
using UnityEngine;
using System;
using System.Globalization;
using Sydenor.Backend.Translation;

namespace Sydenor.UI.Common.Views.ProgressSegmentView
{
    public class ProgressSegmentView : UIProgressBar, IProgressSegment
    {
        public Color BarColorComplete
        {
            get => FillView.BackgroundColor;
            set => FillView.BackgroundColor = value;
        }

        public Color BarColorIncomplete
        {
            get => BackgroundColor;
            set => BackgroundColor = value;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            // make corners circle
            SetCornerRadius(float.MaxValue);
            // A radius of half the height fully rounds the fill's ends.
            FillView.SetCornerRadius(Height / 2);
        }

        /// <summary>
        /// The explicit implementation routes the interface's Value to the bar's own Value.
        /// </summary>
        float IProgressSegment.Value
        {
            get => Value;
            set => Value = value;
        }
        
        
    }

    /// <summary>
    /// The labels stay null until SetLabels is first called, so until then the bar fills the whole
    /// width.
    /// </summary>
    public class ProgressSegmentWithLabelView : UIRect, IProgressSegment
    {
        private const float ProgressTextSpacing = 16;
        private UIProgressBar barView;
        protected UILabel completedAmountLabel;
        protected UILabel totalAmountLabel;

        public float Value
        {
            get => barView.Value;
            set => barView.Value = value;
        }

        public Color BarColorComplete
        {
            get => barView.FillView.BackgroundColor;
            set => barView.FillView.BackgroundColor = value;
        }


        public Color BarColorIncomplete
        {
            get => barView.BackgroundColor;
            set => barView.BackgroundColor = value;
        }

        protected override void Initialize()
        {
            base.Initialize();

            // The child bar masks its children, so the fill cannot draw outside the bar's rounded
            // shape.
            barView = Create<UIProgressBar>(transform, "barView");
            barView.MaskChildren = true;
        }

        /// <summary>
        /// The bar spans the full size, then, once labels exist, loses their widths plus 16 of
        /// spacing. The total label sits flush right with the completed label just left of it, and
        /// the bar width is clamped at 0 in narrow views.
        /// </summary>
        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            barView.Size = Size;
            barView.CenterY = Height / 2;

            if (completedAmountLabel != null && completedAmountLabel != null)
            {
                completedAmountLabel.CenterY = totalAmountLabel.CenterY = Height / 2;
                totalAmountLabel.CenterY = Height / 2;
                totalAmountLabel.Right = Width;
                completedAmountLabel.CenterY = Height / 2;
                completedAmountLabel.Right = totalAmountLabel.Left;
                barView.Width -= totalAmountLabel.Width + completedAmountLabel.Width + ProgressTextSpacing;
            }
            
            if (barView.Width < 0) barView.Width = 0;
            barView.SetCornerRadius(float.MaxValue);
            barView.FillView.SetCornerRadius(Height / 2);
        }

        /// <summary>
        /// Creates both labels on the first call, then writes the texts and shrinks each label to
        /// fit them. With no unit, a total of 10 shows as /10; with unit min it shows as " / 10
        /// min".
        /// </summary>
        public void SetLabels(string total, string completed, string unit = null)
        {
            if (completedAmountLabel == null)
            {
                completedAmountLabel = LabelFactory.Design3.Create(transform, "completedAmountLabel", LabelStyles.Text28Bold, Colors.Design3.Text.Default, "0"); 
                completedAmountLabel.EnableWordWrapping = false;
                totalAmountLabel = LabelFactory.Design3.Create(transform, "totalAmountLabel", LabelStyles.Text28Bold, Colors.Design3.Text.Muted, "/0"); 
                totalAmountLabel.EnableWordWrapping = false;
            }

            // Formatting follows the current I18n language.
            var culture = CultureInfo.CreateSpecificCulture(I18n.Instance.Lang);
            completedAmountLabel.Text = completed.ToString(culture);
            var totalAmount = total.ToString(culture);
            totalAmountLabel.Text = string.IsNullOrEmpty(unit) ? ("/" + totalAmount) : (" / " + totalAmount + " " + unit);

            completedAmountLabel.TrimSize();
            totalAmountLabel.TrimSize();
        }

        private static string ToProgressString(double value, IFormatProvider culture)
        {
            return Math.Floor(value).ToString(culture);
        }
    }
}
