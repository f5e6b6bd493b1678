/*
 * Wraps one CareerProgressBar that fills the whole view. Initialize creates the bar, SetValue
 * forwards values to it, and LayoutChildren stretches it to this view's size at the origin.
 */
using Sydenor.UI.Common.Consts;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.UserProfile.Career
{
    public class CareerProgressView : UIRect
    {
        private CareerProgressBar careerProgressBar;

        protected override void Initialize()
        {
            base.Initialize();

            careerProgressBar = Create<CareerProgressBar>(transform);
            careerProgressBar.name = nameof(careerProgressBar);
        }

        /// <summary>
        /// The value is passed through as is; no range check happens at this level.
        /// </summary>
        public void SetValue(float value)
        {
            careerProgressBar.SetValue(value);
        }

        #region UI layout

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            careerProgressBar.Width = Width;
            careerProgressBar.Height = Height;
            careerProgressBar.Position = Vector2.zero;
        }

        #endregion UI layout
    }
}
