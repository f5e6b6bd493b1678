/*
 * Tile for an achievement reward: slots for an avatar part and a preset, an unlock flag and tile
 * context.
 */
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Model.Content.Response.Achievement
{
	public class AchievementRewardTileViewModelContractData : IContentViewModelContractData
	{
		public AvatarPartItemContractData PartReward { get; set; }

		public AvatarPresetContractData PresetReward { get; set; }

		public bool RewardUnlocked { get; set; }

		public TileContextContractData Context { get; set; }
	}
}
