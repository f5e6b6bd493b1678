/*
 * Header data for one achievement: texts, type, completion rewards, goal progress as two sums,
 * image URLs and state flags.
 */
using System;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Model.Content.Response.Achievement
{
	public class AchievementHeaderViewModelContractData : IContentViewModelContractData
	{
		public string Title { get; set; }

		public string Description { get; set; }

		public AchievementType Type { get; set; }

		public int CoinsForCompletion { get; set; }

		public int AchievementPointsForCompletion { get; set; }

		/// <summary>
		/// Divided by TotalGoalsValuesSum, this gives progress; a zero total yields NaN or infinity
		/// in double math, not an exception.
		/// </summary>
		public double CurrentGoalsValuesSum { get; set; }

		public double TotalGoalsValuesSum { get; set; }

		public string BadgeUrl { get; set; }

		public string RewardUrl { get; set; }

		public bool IsUnlocked { get; set; }

		public bool IsCompleted { get; set; }

		public bool IsOutdoor { get; set; }
	}
}
