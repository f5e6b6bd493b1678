/*
 * Screen address for the weekly goals detail screen, which takes no address parameters.
 */
using Sydenor.Backend.ContentProvider;

namespace Sydenor.Backend.WeeklyGoal.Content
{
    public class WeeklyGoalsDetailScreenAddress : BaseScreenAddress
    {
        public WeeklyGoalsDetailScreenAddress()
            : base(ScreenType.WeeklyGoalsDetailScreen, AddressParameters.Empty)
        {
        }
    }
}
