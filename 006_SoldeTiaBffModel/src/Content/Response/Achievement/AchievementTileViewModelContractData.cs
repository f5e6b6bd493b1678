/*
 * Tile for one achievement in a list, carrying the header's reward and progress fields except
 * Description, plus an id, a click action and tile context.
 */
using System;
using SoldeTia.Bff.Model.Basic;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Model.Content.Response.Achievement
{
	public class AchievementTileViewModelContractData : IContentViewModelContractData
	{
		public string Id { get; set; }

		public AchievementType Type { get; set; }

		public string Title { get; set; }

		public int CoinsForCompletion { get; set; }

		public int AchievementPointsForCompletion { get; set; }

		public double CurrentGoalsValuesSum { get; set; }

		public double TotalGoalsValuesSum { get; set; }

		public string BadgeUrl { get; set; }

		public string RewardUrl { get; set; }

		public bool IsUnlocked { get; set; }

		public bool IsCompleted { get; set; }

		public bool IsOutdoor { get; set; }

		/// <summary>
		/// Reference property with no default, so it is null unless the producer sets it.
		/// </summary>
		public RemoteAppActionContractData OnClickAction { get; set; }

		public TileContextContractData Context { get; set; }
	}
}
