/*
 * Serializable tile for one route segment: id, name, type, climb category, an action URL string,
 * two titled leaderboards, overall and friends, and context.
 */
using System;
using System.Collections.Generic;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Model.Content.Response.Route
{
	[Serializable]
	public class RouteSegmentLeaderboardTileViewModelContractData : IContentViewModelContractData
	{
		public string Id { get; set; }

		public string Name { get; set; }

		public RouteSegmentType Type { get; set; }

		public string ClimbCategory { get; set; }

		/// <summary>
		/// A plain string here, unlike the tiles that carry a RemoteAppActionContractData.
		/// </summary>
		public string AppActionUrl { get; set; }

		public string LeaderboardTitle { get; set; }

		public List<RouteSegmentLeaderboardEntryContractData> Leaderboard { get; set; }

		public string FriendsLeaderboardTitle { get; set; }

		public List<RouteSegmentLeaderboardEntryContractData> FriendsLeaderboard { get; set; }

		public TileContextContractData Context { get; set; }
	}
}
