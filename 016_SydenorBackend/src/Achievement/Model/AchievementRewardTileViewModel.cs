/*
 * Reward tile view model that converts the contract's part and preset rewards into app models,
 * either of which may be absent. Its base gets no context and no click action. Analytics use the
 * address when one is given. Otherwise they use an "achievement-reward" entry keyed by the item
 * Id, then the preset Id, then an empty string.
 */
using SoldeTia.Bff.Model.Content.Response.Achievement;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Model;

namespace Sydenor.Backend.Achievement.Model
{
	public class AchievementRewardTileViewModel: BaseTileViewModel
	{
		public override ITileAnalyticsData Analytics { get; }
		public PartDetailData ItemReward { get; }
		public AvatarPresetData PresetReward { get; }
		public bool RewardUnlocked { get; }

		public AchievementRewardTileViewModel(AchievementRewardTileViewModelContractData container, IAddressable address = null) : 
			base(null, null)
		{
			ItemReward = container.PartReward?.ToPartDetailData();
			PresetReward = container.PresetReward?.ToAvatarPresetData();
			RewardUnlocked = container.RewardUnlocked;

			Analytics = address == null
				? new TileAnalyticsData("achievement-reward", ItemReward?.Id ?? PresetReward?.Id ?? string.Empty)
				: new AddressableTileAnalyticsData(address);
		}
	}
}
