/*
 * Immutable view model for one achievement's header, built by copying every value of the header
 * contract data with no logic of its own. A null container throws ArgumentNullException, so a
 * partly filled header is never created. CurrentGoalsValuesSum and TotalGoalsValuesSum arrive
 * already summed in the contract data rather than being computed here.
 */
using SoldeTia.Bff.Model.Content.Response.Achievement;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.ContentProvider.Model;
using System;
using AchievementType = SoldeTia.Bff.Model.Response.AchievementType;

namespace Sydenor.Backend.Achievement.Model
{
	public class AchievementHeaderViewModel: IContentData
	{
		public string Title { get; }
		public string Description { get; }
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

		public AchievementHeaderViewModel(AchievementHeaderViewModelContractData container)
		{
			if (container == null)
				throw new ArgumentNullException(nameof(container));

			Title = container.Title;
			Description = container.Description;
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
		}
	}
}
