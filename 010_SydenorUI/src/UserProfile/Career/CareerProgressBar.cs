/*
 * A rounded horizontal progress bar. A child view's width tracks a value clamped to 0..1, and it
 * is recomputed when the value changes and on every layout.
 */
using PeldaRia.UI;
using Sydenor.UI.Common.Consts;
using UnityEngine;

namespace Sydenor.UI.UserProfile.Career
{
    public class CareerProgressBar : UIView
    {
        private const float ReferenceHeight = 16f;
        
        private UIView progressView;
        
        private float value;
        
        #region Initialization methods
        protected override void Initialize()
        {
            base.Initialize();

            Height = ReferenceHeight;
            BackgroundColor = Colors.Design3.Background.Subtle;
            
            progressView = Create<UIView>(transform);
            progressView.name = "progressView";
            progressView.BackgroundColor = Colors.Design3.NonContextual.Eucalyptus.Default;
            
            // float.MaxValue asks for fully rounded ends; the override turns it into half the
            // height for the inner view. progressView has to exist before this call.
            SetCornerRadius(float.MaxValue);
        }
        #endregion
        
        #region Main methods
        public void SetValue(float value)
        {
            // Example: 1.4 is clamped to 1. An unchanged value returns early and skips the resize.
            value = Mathf.Clamp01(value);
            if (this.value == value)
            {
                return;
            }
            this.value = value;
            
            UpdateProgress();
        }
        #endregion

        #region Overrides
        public override void SetCornerRadius(float radius)
        {
            base.SetCornerRadius(radius);
            
            if (radius == float.MaxValue)
            {
                // With the reference height of 16, the inner view gets a radius of 8.
                radius = Height / 2;
            }
            
            progressView.SetCornerRadius(radius);
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            progressView.Position = new Vector2(0, 0);
            progressView.Height = Height;
            
            UpdateProgress();
        }

        private void UpdateProgress()
        {
            // For example, a value of 0.25 on a bar 400 wide gives a fill width of 100.
            progressView.Width = value * Width;
        }
        #endregion
    }
}
