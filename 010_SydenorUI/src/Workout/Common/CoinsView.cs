/*
 * A points view that shows the coin icon.
 */
namespace Sydenor.UI.Workout.Common
{
    public class CoinsView : PointsViewBase
    {
        protected override string GetIconPath()
        {
            return "Images/Design3/icon-coin";
        }
    }
}
