/*
 * Tile view model for one achievement that copies the contract data field by field and hands the
 * contract's context and click action to the base tile. Analytics come from the address when one
 * is given. Without it they are an "achievement" entry keyed by the achievement Id. Unlike the
 * reward tile, it holds no reward objects, only a reward URL, alongside completion state and the
 * already summed current and total goal values.
 */
using SoldeTia.Bff.Model.Content.Response.Achievement;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Model;
using System;
using AchievementType = SoldeTia.Bff.Model.Response.AchievementType;

namespace Sydenor.Backend.Achievement.Model
{
	public class AchievementTileViewModel: BaseTileViewModel
	{
		public string Id { get; }
		public string Title { get; }
		public AchievementType Type { get; }
		public int CoinsForCompletion { get; }
		public int AchievementPointsForCompletion { get; }
		public double CurrentGoalsValuesSum { get; }
		public double TotalGoalsValuesSum { get; }
		public string BadgeUrl { get; }
		public string RewardUrl { get; }
		public bool IsUnlocked { get; }
		public bool IsCompleted { get; }
		public bool IsOutdoor { get; }
		public override ITileAnalyticsData Analytics { get; }

		public AchievementTileViewModel(AchievementTileViewModelContractData container, IAddressable address = null) : 
			base(container.Context, container.OnClickAction)
		{
			if (container == null)
				throw new ArgumentNullException(nameof(container));

			Id = container.Id;
			Title = container.Title;
			Type = container.Type;
			CoinsForCompletion = container.CoinsForCompletion;
			AchievementPointsForCompletion = container.AchievementPointsForCompletion;
			CurrentGoalsValuesSum = container.CurrentGoalsValuesSum;
			TotalGoalsValuesSum = container.TotalGoalsValuesSum;
			BadgeUrl = container.BadgeUrl;
			RewardUrl = container.RewardUrl;
			IsUnlocked = container.IsUnlocked;
			IsCompleted = container.IsCompleted;
			IsOutdoor = container.IsOutdoor;

			Analytics = address == null
				? new TileAnalyticsData("achievement", Id)
				: new AddressableTileAnalyticsData(address);
		}
	}
}
