/*
 * Shows a busy state as a glowing band that sweeps back and forth along the bar. StartActivity
 * resets a 640-wide horizontal gradient just off the left edge and starts AnimationLoop, which
 * moves the band to one side and reschedules itself from each animation's completion callback.
 * StopActivity fades the band out over 0.3 s and then deactivates it, and that inactive state ends
 * the loop. The isActive flag turns repeated start or stop calls into no-ops.
 */
using Sydenor.UI.Common.Consts;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Workout.Common.TopBar
{
    public class TopBarActivityIndicatorView : UIView
    {
        private const float AnimationDuration = 1.5f;
        private const int IndicatorWidth = 640; 

        private UIRawImage gradient;
        private bool isActive;
        
        protected override void Initialize()
        {
            base.Initialize();
                
            gradient = UIRect.Create<UIRawImage>(transform);
            gradient.Texture = CreateGradientTexture();
            gradient.Width = IndicatorWidth;
            gradient.Hidden = true;
        }


        /// <summary>
        /// The right and left targets are offset by half the gradient width, so the opaque middle
        /// of the band rests on the view's edge. With Width 1920, the right target is x = 1600.
        /// </summary>
        private Vector2 StartPosition => new Vector2(-gradient.Width, 0);
        private Vector2 LeftPosition => new Vector2(-gradient.Width / 2, 0);
        private Vector2 RightPosition => new Vector2(Width - gradient.Width / 2, 0);

        public void StartActivity()
        {
            if (isActive)
            {
                return;
            }
            
            isActive = true;
                
            gradient.Active = true;
            gradient.StopPositionAnimation();
            gradient.Position = StartPosition;
                
            gradient.StopAlphaAnimation();
            gradient.Alpha = 1;

            AnimationLoop();
        }
        
        public void StopActivity()
        {
            if (!isActive)
            {
                return;
            }
            
            isActive = false;
            
            gradient.SetAlphaAnimated(0, .3f, () =>
            {
                gradient.Active = false; 
            });
        }

        private void AnimationLoop()
        {
            if (!gradient.Active)
            {
                return;
            }
            
            // Picks the side opposite the band's current center, so each pass reverses the sweep
            // direction.
            var position = gradient.CenterX < Width / 2 ? RightPosition : LeftPosition;
            gradient.SetPositionAnimated(position, AnimationDuration, AnimationLoop);
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            
            gradient.Height = Height;
        }
            
        private Texture2D CreateGradientTexture()
        {
            var transparentJonquilColor = Colors.Workouts.Jonquil;
            transparentJonquilColor.a = 0;
            
            Color[] colors = { transparentJonquilColor, Colors.Workouts.Jonquil, transparentJonquilColor };
            float[] stops = { 0f, 0.5f, 1.0f };
            
            return global::PeldaRia.Utils.Drawing.Graphics2DUtils.CreateHorizontalLinearGradientTexture(
                IndicatorWidth, 1, colors, stops, 0f, 1f);
        }
    }
}
