using Sydenor.UI.Common.Consts;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Training.AR.RiderTitle
{
    /// <summary>
    /// Progress showing bar shown below the rider. The bar color evolves from yellow to red
    /// as the progress grows.
    /// </summary>
    public class RiderPowerBarView : UIView
    {
        /// <summary>
        /// Filled area of the bar.
        /// </summary>
        public UIView ValueBar { get; private set; }

        /// <summary>
        /// Enabled is the caller's preference; the view is active only when the name row is also
        /// shown.
        /// </summary>
        public bool Enabled { get; set; } = true;

        /// <summary>
        /// Current progress.
        /// </summary>
        private float value;

        protected override void Initialize()
        {
            base.Initialize();

            ValueBar = UIRect.Create<UIView>(transform, "ValueBar");
            ValueBar.Height = 4;

            BackgroundColor = Colors.Design3.Background.Canvas;
            Size = new Vector2(120, 8);
            ResetProgress();
        }

        /// <summary>
        /// Set new progress with a range of 0 to 1. The progress is forced between 5% and 100%, as the power
        /// never goes under 0 only due to network delays.
        /// </summary>
        public void TrySetProgress(float progress)
        {
            // Any positive power shows at least 5% of the bar.
            progress = Mathf.Clamp(progress, 0.05f, 1);
            // Changes smaller than about 5% are ignored to avoid relayout churn. For example,
            // going from 0.50 to 0.53 is skipped.
            if (System.Math.Abs(value - progress) < 0.049f)
            {
                return;
            }

            SetProgress(progress);
        }

        /// <summary>
        /// Reset to empty bar state.
        /// </summary>
        public void ResetProgress()
        {
            // This skips the clamp and the threshold, so a reset always applies, even from a value
            // near zero.
            SetProgress(0);
        }

        private void SetProgress(float progress)
        {
            value = progress;

            // The colour follows the progress: yellow at 0, red at 1.
            ValueBar.BackgroundColor = Color.Lerp(
                Colors.Design3.NonContextual.JonquilYellow.Default,
                Colors.Design3.NonContextual.CrimsonRed.Default,
                progress
            );

            NeedsLayoutChildren = true;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // 2 units of padding on each side. For example, with a width of 120 and progress 0.5,
            // the fill is 58 wide.
            ValueBar.Width = value * (Width - 4);
            ValueBar.Center = Size / 2;
            ValueBar.Left = 2;
            ValueBar.CenterY = Height / 2;
        }
    }
}
