/*
 * Info tile that shows an amount of experience under the inherited title, using an ExperienceView
 * with its icon on the left.
 */
using Sydenor.UI.Common;
using Sydenor.UI.Common.Models;
using Sydenor.UI.Workout.Common;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.UserProfile.Info
{
    /// <summary>
    /// Вьюха для отображения информации о том, сколько опыта получено.
    /// </summary>
    public class ExperienceInfoView : BaseInfoView
    {
        private ExperienceView experienceView;
        
        protected override void Initialize()
        {
            base.Initialize();
            experienceView = Create<ExperienceView>(transform, null);
            experienceView.SetStyle(PointsViewBase.StyleType.Normal);
            experienceView.SetIconLocation(PointsViewBase.IconLocation.Left);
        }

        public void SetExperience(int experience)
        {
            experienceView.Set(experience);
            // A relayout is requested because the new number can change the trimmed width of the
            // view.
            NeedsLayoutChildren = true;
        }
        #region UIView

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            experienceView.TrimSize();
            experienceView.Left = HorizontalInset;
            // Bottom-aligned 12 above the tile's lower edge, which is 72 at the reference height
            // of 84, with the same 24 left inset as the title.
            experienceView.Bottom = Height - VerticalInset;
        }
        #endregion
    }
}
