/*
 * Copies a club challenge tile contract into a view model whose properties can all be set later,
 * and passes the contract's click action to the base tile. Phase, state, rules, goal and lock
 * counts and club points are copied as they are, with nothing computed from them here. Analytics
 * data is built from the given address when there is one, or else from the "club-challenge" type
 * and the challenge id.
 */
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Model;
using System;
using SoldeTia.Bff.Model.Content.Response.ClubChallenge;
using SoldeTia.Bff.Model.Response;

namespace Sydenor.Backend.ClubChallenge.Models
{
    public class ClubChallengeTileViewModel : BaseTileViewModel
    {
        /// <summary>
        /// Every property has a public setter, and this class writes each one only once, in the
        /// constructor.
        /// </summary>
        public string Id { get; set; }

        public string Name { get; set; }

        public string? Description { get; set; }

        public string LogoImageUrl { get; set; }

        public string BackgroundImageUrl { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime? CurrentPhaseEndDate { get; set; }

        public ClubChallengeState State { get; set; }

        public ClubChallengePhase Phase { get; set; }

        public ClubChallengeRulesContractData? Rules { get; set; }

        public int GoalsCount { get; set; }

        public bool IsUserParticipating { get; set; }

        public bool HasClubEnoughMembers { get; set; }

        public int MembersWithLockedItemsCount { get; set; }

        public int UserGoalsLockedCount { get; set; }

        public int GoalsLockedCount { get; set; }

        public int GoalsCompletedCount { get; set; }

        public bool HasQualifiedForRidingPhase { get; set; }

        public int ClubPoints { get; set; }

        public int EarnedClubPoints { get; set; }

        public override ITileAnalyticsData Analytics { get; }

        /// <summary>
        /// The contract's OnClickAction becomes the base tile's remote app action, and the first
        /// base argument is always null here.
        /// </summary>
        public ClubChallengeTileViewModel(ClubChallengeTileViewModelContractData data, IAddressable? address = null) : base(null, remoteAppAction: data.OnClickAction)
        {
            Id = data.Id;
            Name = data.Name;
            Description = data.Description;
            LogoImageUrl = data.LogoImageUrl;
            BackgroundImageUrl = data.BackgroundImageUrl;
            StartDate = data.StartDate;
            CurrentPhaseEndDate = data.CurrentPhaseEndDate;
            State = data.State;
            Phase = data.Phase;
            Rules = data.Rules;
            GoalsCount = data.GoalsCount;
            IsUserParticipating = data.IsUserParticipating;
            HasClubEnoughMembers = data.HasClubEnoughMembers;
            MembersWithLockedItemsCount = data.MembersWithLockedItemsCount;
            UserGoalsLockedCount = data.UserGoalsLockedCount;
            GoalsLockedCount = data.GoalsLockedCount;
            GoalsCompletedCount = data.GoalsCompletedCount;
            HasQualifiedForRidingPhase = data.HasQualifiedForRidingPhase;
            ClubPoints = data.ClubPoints;
            EarnedClubPoints = data.EarnedClubPoints;

            // When an address is given, analytics is built from that address alone and the
            // contract id is not used.
            Analytics = address == null ? new TileAnalyticsData("club-challenge", data.Id) : new AddressableTileAnalyticsData(address);
        }
    }
}
