/*
 * A pill-shaped progress row: a bar on the left, and on the right a check icon, the completed
 * count and a muted "/total" label. Counts come in through SetProgress, which throws when
 * completed exceeds total, or through Set, which logs and clamps. Both show the icon, update the
 * bar and format the labels in the current language's culture. The labels are created the first
 * time SetLabels runs, and LayoutChildren gives the bar whatever width the labels and icon leave.
 */
using System;
using System.Globalization;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Common.Views;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Common.Content.ContainerViews.DetailPage.Widgets
{
    public class DetailProgressView : UIView
    {
        private const float IconSize = 32;
        private const float Inset = 40;
        private const float IconTextSpacing = 16;
        private const float ProgressTextSpacing = 48;
        private const float ProgressHeight = 16;
        private const float ProgressSpacing = 10;
        private const float DefaultHeight = 82;

        /// <summary>
        /// Created through the virtual CreateProgressView so subclasses can substitute their own
        /// bar type.
        /// </summary>
        protected ProgressBarView ProgressBarView;
        protected UILabel completedAmountLabel;
        protected UILabel totalAmountLabel;

        protected virtual ProgressBarView CreateProgressView(string goName)
        {
            return UIRect.Create<ProgressBarView>(transform, goName);
        }

        /// <summary>
        /// Created in Initialize; ShowIcon creates it again only when it is null and is to be
        /// shown.
        /// </summary>
        public UIImage Icon { get; private set; }

        protected override void Initialize()
        {
            base.Initialize();
            Height = DefaultHeight;
            ProgressBarView = CreateProgressView(nameof(ProgressBarView));
            ProgressBarView.Height = ProgressHeight;
            ProgressBarView.Spacing = ProgressSpacing;
            
            Icon = UIRect.Create<UIImage>(transform, nameof(Icon));
            Icon.Size = new Vector2(IconSize, IconSize);
            Icon.Sprite = Resources.Load<Sprite>("Images/Design3/icon-yes-circle");
            BackgroundColor = Colors.Design3.Background.Canvas;
            
            NeedsLayoutChildren = true;
        }

        /// <summary>
        /// Int counts select the double overload of SetLabels, so the labels show floored numbers.
        /// </summary>
        public void SetProgress(int total, int completed)
        {
            if (completed > total)
            {
                throw new ArgumentOutOfRangeException(nameof(completed));
            }
            
            Icon.Active = true;
            // A total of zero would make this float division produce NaN or infinity, so it shows as empty.
            ProgressBarView.Set(total == 0 ? 0f : (float) completed / total);
            SetLabels(total, completed);
        }
        
        /// <summary>
        /// Input out of range is logged and clamped, so 12 completed of 10 shows 10/10. The bar
        /// gets the raw counts, not a ratio.
        /// </summary>
        public void Set(int total, int completed)
        {
            if (completed > total)
            {
                log.Error("Completed units count: {completed} is higher than total units count: {total}!", completed, total);
                completed = total;
            }
            
            ShowIcon();
            ProgressBarView.Set(total, completed);
            SetLabels(total, completed);
        }

        /// <summary>
        /// Half the smaller side makes the ends fully round: at the default height of 82 the radius
        /// is 41. The bar gets the width minus two insets of 40, minus both labels and a gap of 48,
        /// and minus 32 plus 16 more when the icon is active. For a view 800 wide with labels 60
        /// and 40 wide and an icon, that is 720 - 148 - 48 = 524. A negative result becomes zero.
        /// </summary>
        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            CornerRadius = Vector4.one * (Mathf.Min(Width, Height) / 2);
            
            var progressWidth = Width - 2 * Inset;
            if (completedAmountLabel != null && completedAmountLabel != null)
            {
                totalAmountLabel.TrimSize();
                completedAmountLabel.TrimSize();
                totalAmountLabel.CenterY = Height / 2;
                totalAmountLabel.Right = Width - Inset;

                completedAmountLabel.CenterY = Height / 2;
                // The completed label sits flush against the total label, so the two read as one
                // text such as 3/10.
                completedAmountLabel.Right = totalAmountLabel.Left;

                progressWidth -= totalAmountLabel.Width + completedAmountLabel.Width + ProgressTextSpacing;

                if (Icon != null && Icon.Active)
                {
                    Icon.Right = completedAmountLabel.Left - IconTextSpacing;
                    Icon.CenterY = Height / 2;
                    progressWidth -= Icon.Width + IconTextSpacing;
                }
            }

            if (progressWidth < 0)
            {
                progressWidth = 0;
            }

            ProgressBarView.Width = progressWidth;
            ProgressBarView.Height = ProgressHeight;
            ProgressBarView.Left = Inset;
            ProgressBarView.CenterY = Height / 2;
        }

        /// <summary>
        /// Without a unit the total reads "/10"; with a unit there are spaces around the slash and
        /// before the unit. Unlike the double overload, this one does not resize the labels or
        /// request layout.
        /// </summary>
        public void SetLabels(string total, string completed, string unit = null)
        {
            if (completedAmountLabel == null)
            {
                InitializeLabels();
            }
            
            var cultureInfo = CultureInfo.CreateSpecificCulture(I18n.Instance.Lang);
            completedAmountLabel.Text = completed.ToString(cultureInfo);
            var totalText = total.ToString(cultureInfo);
            totalAmountLabel.Text = string.IsNullOrEmpty(unit) ? "/" + totalText : " / " + totalText + " " + unit;
        }
        
        /// <summary>
        /// Each value is floored and then formatted with a culture built from the current language
        /// code, so 7.9 shows as 7.
        /// </summary>
        protected void SetLabels(double total, double completed, string unit = null)
        {
            if (completedAmountLabel == null)
            {
                InitializeLabels();
            }

            var cultureInfo = CultureInfo.CreateSpecificCulture(I18n.Instance.Lang);
            completedAmountLabel.Text = ToProgressString(completed, cultureInfo); 
            var totalText = ToProgressString(total, cultureInfo);
            totalAmountLabel.Text = string.IsNullOrEmpty(unit) ? "/" + totalText : " / " + totalText + " " + unit;
            completedAmountLabel.TrimSize();
            totalAmountLabel.TrimSize();
            NeedsLayoutChildren = true;
        }

        /// <summary>
        /// Called only when the labels do not exist yet. Word wrapping is off so each label stays
        /// on one line and TrimSize measures its full width.
        /// </summary>
        private void InitializeLabels()
        {
            completedAmountLabel = LabelFactory.Design3.Create(transform, nameof(completedAmountLabel),
                LabelStyles.Text28Bold, Colors.Design3.Text.Default, "0");
            completedAmountLabel.EnableWordWrapping = false;

            totalAmountLabel = LabelFactory.Design3.Create(transform, nameof(totalAmountLabel),
                LabelStyles.Text28Bold, Colors.Design3.Text.Muted, "/0");
            totalAmountLabel.EnableWordWrapping = false;
        }

        /// <summary>
        /// Creates the icon when it is missing and is to be shown, then sets its visibility.
        /// </summary>
        protected void ShowIcon(bool show = true)
        {
            if (Icon == null && show)
            {
                Icon = UIRect.Create<UIImage>(transform, nameof(Icon));
                Icon.Size = new Vector2(IconSize, IconSize);
                Icon.Sprite = Resources.Load<Sprite>("Images/Design3/icon-yes-circle");
            }
            
            Icon.Active = show;
        }

        /// <summary>
        /// Math.Floor rounds toward negative infinity, so -1.5 becomes -2.
        /// </summary>
        private static string ToProgressString(double value, IFormatProvider culture)
        {
            return Math.Floor(value).ToString(culture);
        }
    }
}
