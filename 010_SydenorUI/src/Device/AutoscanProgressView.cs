/*
 * Shows scan progress as a biker image riding along a progress bar, with a centred percentage
 * label underneath. Initialize builds the three children and fixes the total height once.
 * LayoutChildren stacks them top to bottom and slides the image horizontally to the bar's filled
 * point. The Value setter takes a 0–100 percentage, updates the bar and label, and requests a
 * relayout so the image follows the new value. The ProgressBarCenter setters move the whole view
 * so that the bar, not the view, lands on the given point.
 */
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using PeldaRia.UI;
using PeldaRia.Utils.Formatters;
using UnityEngine;

namespace Sydenor.UI.Device
{
    public class AutoscanProgressView : UIView
    {
        private const string LoadingBikerPath = "Images/loadingBiker";

        private const int ContentWidth = 355;
        private const int Space = 10;
        private const int Space2 = 31;

        private UIImage image;
        private UIProgressBar bar;
        private UILabel percentLabel;

        protected override void Initialize()
        {
            base.Initialize();

            Width = ContentWidth;

            image = Create<UIImage>(transform, "image");
            image.Sprite = Resources.Load<Sprite>(LoadingBikerPath);
            // The sprite is drawn at half its native pixel size.
            image.Size = image.NativeSize / 2;
        
            bar = ProgressBarFactory.Create(transform);
            bar.name = "bar";
            // The bar is narrower than the content by one image width, so the image can overhang
            // half its width at each end. At Value 0, bar.Left is image.Width/2 and the image's
            // left edge sits at 0.
            bar.Width = Width - image.Width;

            percentLabel = LabelFactory.Create(transform, 54, FontTypeFace.Monospaced);
            percentLabel.name = "percentLabel";
            percentLabel.Size = new Vector2(ContentWidth, 38);
            percentLabel.Alignment = TextAnchor.MiddleCenter;
        
            // The summed heights and gaps match the stacking order used in LayoutChildren.
            Height = image.Height + Space + bar.Height + Space2 + percentLabel.Height;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            image.Top = 0;
            bar.Top = image.Bottom + Space;
            percentLabel.Top = bar.Bottom + Space2;

            // The image centre tracks the fill fraction; for example, Value 0.5 puts it at the
            // bar's midpoint.
            image.CenterX = bar.Left + bar.Width * bar.Value;
            bar.CenterX = Width * 0.5f;
            percentLabel.CenterX = Width * 0.5f;

            // The bar is forced to relayout now so its fill reflects any new Value.
            bar.NeedsLayoutChildren = true;
            bar.LayoutChildrenIfNeeded();
        }

        public float ProgressBarCenterX
        {
            // Adds the offset between the view's centre and the bar's centre, so the bar's centre
            // ends up at value.
            set => CenterX = value + (Width * 0.5f - bar.CenterX);
        }

        public float ProgressBarCenterY
        {
            set => CenterY = value + (Height * 0.5f - bar.CenterY);
        }

        public float Value
        {
            set
            {
                // The input is a percentage, so 42 becomes a bar fraction of 0.42.
                bar.Value = value * 0.01f;
                percentLabel.Text = Backend.Utils.Units.PercentFormatter.Format(value, UnitFormat.Style2);
                // A relayout is needed so the biker image moves to the new fill position.
                NeedsLayoutChildren = true;
            }
        }
    }
}
