/*
 * Serializable tile for a club challenge: identity and images, schedule and phase, rules, goal and
 * member counters for the club and the user, and club points.
 */
using System;
using SoldeTia.Bff.Model.Basic;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Model.Content.Response.ClubChallenge
{
	[Serializable]
	public class ClubChallengeTileViewModelContractData : IContentViewModelContractData
	{
		public string Id { get; set; }

		public string Name { get; set; }

		public string Description { get; set; }

		public string LogoImageUrl { get; set; }

		public string BackgroundImageUrl { get; set; }

		public DateTime StartDate { get; set; }

		/// <summary>
		/// Nullable, so a tile can carry no phase end date; StartDate is not nullable and defaults
		/// to DateTime.MinValue.
		/// </summary>
		public DateTime? CurrentPhaseEndDate { get; set; }

		public ClubChallengeState State { get; set; }

		public ClubChallengePhase Phase { get; set; }

		public ClubChallengeRulesContractData Rules { get; set; }

		public int GoalsCount { get; set; }

		public bool IsUserParticipating { get; set; }

		public bool HasClubEnoughMembers { get; set; }

		public int MembersWithLockedItemsCount { get; set; }

		public int GoalsLockedCount { get; set; }

		public int UserGoalsLockedCount { get; set; }

		public int GoalsCompletedCount { get; set; }

		public int UserGoalsCompletedCount { get; set; }

		public bool HasQualifiedForRidingPhase { get; set; }

		public int ClubPoints { get; set; }

		public int EarnedClubPoints { get; set; }

		/// <summary>
		/// Alias with no storage of its own: reading returns ClubPoints and writing overwrites it,
		/// so a serializer writing all public properties emits the same value under both names.
		/// </summary>
		[Obsolete("Use ClubPoints. Kept only so older app versions still read it.")]
		public int ClubExperience
		{
			get { return ClubPoints; }
			set { ClubPoints = value; }
		}

		public RemoteAppActionContractData OnClickAction { get; set; }
	}
}
