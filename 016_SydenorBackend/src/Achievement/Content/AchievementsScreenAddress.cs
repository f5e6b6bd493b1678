/*
 * Address for the achievements screen, with no address parameters.
 */
using Sydenor.Backend.ContentProvider;

namespace Sydenor.Backend.Achievement.Content
{
	public class AchievementsScreenAddress: BaseScreenAddress
	{
		public AchievementsScreenAddress(): base(ScreenType.AchievementsScreen, AddressParameters.Empty) { }
	}
}
