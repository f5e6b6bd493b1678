/*
 * Serializable leaderboard for a global challenge: a web URL, the user's own entry kept apart from
 * the entry list, a friends-only flag and the unit system.
 */
using System;
using System.Collections.Generic;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Model.Content.Response.GlobalChallenge
{
	[Serializable]
	public class GlobalChallengeLeaderboardViewModelContractData : IContentViewModelContractData
	{
		public string WebUrl { get; set; }

		public GlobalChallengeLeaderboardEntryContractData UserEntry { get; set; }

		public List<GlobalChallengeLeaderboardEntryContractData> Entries { get; set; }

		public bool ShowFriendsOnly { get; set; }

		public UnitSystemType UnitSystem { get; set; }
	}
}
