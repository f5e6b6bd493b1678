/*
 * A points view that shows the XP icon and uses the eucalyptus colour as its default tint.
 */
namespace Sydenor.UI.Workout.Common
{
    using Sydenor.UI.Common.Consts;
    using UnityEngine;

    public class ExperienceView : PointsViewBase
    {
        protected override string GetIconPath()
        {
            return "Images/Design3/icon-xp";
        }

        protected override Color GetDefaultColor() => Colors.Design3.NonContextual.Eucalyptus.Default;
    }
}
