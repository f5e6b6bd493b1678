/*
 * Tile containers that pair an address with an achievement tile or achievement reward tile view
 * model, passing both straight to the generic TileContainer base.
 */
using Sydenor.Backend.Achievement.Model;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;

namespace Sydenor.Backend.Achievement.Content.Container
{
	public class AchievementTileContainer: TileContainer<AchievementTileViewModel>
	{
		public AchievementTileContainer(IAddressable address, AchievementTileViewModel vm) : base(address, vm) { }
	}
	
	public class AchievementRewardTileContainer: TileContainer<AchievementRewardTileViewModel>
	{
		public AchievementRewardTileContainer(IAddressable address, AchievementRewardTileViewModel vm) : base(address, vm) { }
	}
}
