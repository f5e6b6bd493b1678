/*
 * Immutable view model for the achievements screen header, holding totals copied from the contract
 * data. These are points earned against points available, outdoor and indoor achievements
 * completed against their totals, and a completed-challenges count. A null container throws
 * ArgumentNullException with a message, and nothing is computed here.
 */
using SoldeTia.Bff.Model.Content.Response.Achievement;
using Sydenor.Backend.ContentProvider.Model;
using System;

namespace Sydenor.Backend.Achievement.Model
{
	public class AchievementsScreenHeaderViewModel: IContentData
	{
		public string Title { get; }
		public int AchievementsPointsTotal { get; }
		public int AchievementsPointsEarned { get; }
		public int OutdoorAchievementsCountTotal { get; }
		public int OutdoorAchievementsCountCompleted { get; }
		public int IndoorAchievementsCountTotal { get; }
		public int IndoorAchievementsCountCompleted { get; }
		public int CompletedChallengesCount { get; }

		public AchievementsScreenHeaderViewModel(AchievementsScreenHeaderViewModelContractData container)
		{
			if (container == null)
				throw new ArgumentNullException(nameof(container), "Container cannot be null");

			Title = container.Title;
			AchievementsPointsTotal = container.AchievementsPointsTotal;
			AchievementsPointsEarned = container.AchievementsPointsEarned;
			OutdoorAchievementsCountTotal = container.OutdoorAchievementsCountTotal;
			OutdoorAchievementsCountCompleted = container.OutdoorAchievementsCountCompleted;
			IndoorAchievementsCountTotal = container.IndoorAchievementsCountTotal;
			IndoorAchievementsCountCompleted = container.IndoorAchievementsCountCompleted;
			CompletedChallengesCount = container.CompletedChallengesCount;
		}
	}
}
