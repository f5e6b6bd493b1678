/*
 * Summary header for the achievements screen: point totals, indoor and outdoor counts, and
 * completed challenges.
 */
namespace SoldeTia.Bff.Model.Content.Response.Achievement
{
	public class AchievementsScreenHeaderViewModelContractData : IContentViewModelContractData
	{
		public string Title { get; set; }

		/// <summary>
		/// Paired with AchievementsPointsEarned; no check keeps earned at or below total.
		/// </summary>
		public int AchievementsPointsTotal { get; set; }

		public int AchievementsPointsEarned { get; set; }

		public int OutdoorAchievementsCountTotal { get; set; }

		public int OutdoorAchievementsCountCompleted { get; set; }

		public int IndoorAchievementsCountTotal { get; set; }

		public int IndoorAchievementsCountCompleted { get; set; }

		public int CompletedChallengesCount { get; set; }
	}
}
